/*
 * View logic for the external documents of one BewohnerID and one document category.
 * OnInitializeParameters registers default parameters, and OnLoadDataAsync and OnRefreshDataAsync
 * then read them. The category and ID fields must be set before LoadExtDokumentList runs, because
 * it reads the category field rather than taking it as an argument. A first load fills
 * ExtDokumentList outright, while later refreshes merge server results into the existing items on
 * the UI scheduler, sorted newest DokumentDatum first. After each fill, items without local
 * content get a background download queued. The commands act on an item found by GlobalID, write
 * changes back through CoreBackend and re-run EnableDisable, whose access rights come from the
 * parent view ID.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DORRIVIK.Shared;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
	public class ExtDokumentVL : EDKMViewLogicBase
	{
		/// <summary>
		/// Cast from _dokkatID, which is the saved state field, so OnRefreshDataAsync rebuilds this
		/// value from it before reloading.
		/// </summary>
		private EnumDokumentKategorie _dokkat;

		/// <summary>
		/// Reparsed from the BewohnerID parameter on every load and refresh; Int32.TryParse writes
		/// 0 here when the text is not a number.
		/// </summary>
		[ViewLogicStateAttribute]
		protected int _bewohnerid = 0;

		[ViewLogicStateAttribute]
		private int _dokkatID = 0;

		/// <summary>
		/// Key whose access rights decide in OnEnableDisable whether add, edit, absetzen and delete
		/// are allowed; it is not this view's own ID.
		/// </summary>
		[ViewLogicStateAttribute]
		private string _parentViewID;

		private CollectionView<ExtDokumentBO> _filteredExtDokumentList;
		public ExtDokumentBO _currentEXTDOK;
		/// <summary>
		/// Guards changes to ExtDokumentList made by the initial load, the refresh continuation and
		/// the enumeration in ScheduleUpdateBinaryData.
		/// </summary>
		private object _extdok_lock = new object();
		public ObservableCollection<ExtDokumentBO> _extDokumentList = new ObservableCollection<ExtDokumentBO>();

		private object _filteredExtDokumentList_lock = new object();

		[ViewLogicStateAttribute]
		private string _fullTextSearch = String.Empty;

		public ExtDokumentVL()
		{

		}

		protected override string ViewID {
			get { return "EXTDOC"; }
		}

		/// <summary>
		/// A change to either the document list or the binary data list runs the same refresh,
		/// which also re-reads each item's HasContentInLocalDB.
		/// </summary>
		protected override void OnLocalBOListChanged(Type t)
		{
			base.OnLocalBOListChanged(t);

			if (t == typeof(ExtDokumentBO))
			{
				LongActionAsync(RefreshExtDokuments);
			}

			if (t == typeof(BinaryDataBO))
			{
				LongActionAsync(RefreshExtDokuments);
			}
		}

		/// <summary>
		/// The changed object is merged into the listed instance with the same GlobalID, so
		/// bindings keep that instance; a document not already listed is not added.
		/// </summary>
		protected override void OnLocalBOChanged (object BO)
		{
			base.OnLocalBOChanged (BO);

			if (BO == null)
			{
				return;
			}

			if (BO.GetType() == typeof(ExtDokumentBO) && BO != null)
			{
				ExtDokumentBO changed = BO as ExtDokumentBO;
				ExtDokumentBO current = ExtDokumentList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
				if (current != null)
				{
					current.BO.Merge(changed.BO);
				}
			}
		}
			
		protected override async Task OnLoadDataAsync()
		{
			await base.OnLoadDataAsync();

			Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);
			_parentViewID = Parameters["ViewID"];
			Int32.TryParse(Parameters["DokKatID"], out _dokkatID);
			_dokkat = (EnumDokumentKategorie)_dokkatID;
			// The backend call finishes before the lock is taken; on an error the result is null
			// and the list stays cleared.
			var tmp = await LoadExtDokumentList(_bewohnerid);
			lock (_extdok_lock)
			{
				ExtDokumentList.Clear();
				if (tmp != null)
				{
					foreach (var item in tmp)
					{
						ExtDokumentList.Add(item);
					}
				}
			}
			ScheduleUpdateBinaryData();
		}

		protected override async Task OnRefreshDataAsync ()
		{
			await base.OnRefreshDataAsync ();

			// Only BewohnerID is read again here; DokKatID and ViewID keep the values from the
			// load.
			Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);
			_dokkat = (EnumDokumentKategorie)_dokkatID;
			await RefreshExtDokuments();
		}

		protected Task RefreshExtDokuments()
		{
			// The continuation runs on the UI task scheduler because it changes the bound
			// ObservableCollection; IsFaulted is tested before Result, since reading Result of a
			// faulted task throws.
			return LoadExtDokumentList(_bewohnerid).ContinueWith((t) =>
			{
					// The selection is captured before syncing so the code can tell afterwards
					// whether it is still in the list.
					ExtDokumentBO tmpitem = CurrentEXTDOK;
					if(t.IsFaulted || t.Result == null)
					{
						return;
					}

					var source = t.Result;

					lock(_extdok_lock)
					{
						ExtDokumentList.SyncList(source, x=>x.GlobalID, 
							(target, src) => {
								// Content is merged only when the server copy has a later
								// ModifiedOn, so newer local edits are not overwritten.
								if (target.BO.ModifiedOn < src.BO.ModifiedOn)
								{
									target.BO.Merge(src.BO);
								}
								// Copied regardless of ModifiedOn, because a file can arrive on
								// the device without the document itself being edited.
								target.HasContentInLocalDB = src.HasContentInLocalDB;
							}, 
							(item1, item2) => {
								// Descending order by DokumentDatum: an item dated day 5 against
								// one dated day 1 returns -1, so the day 5 item sorts first.
								if (item1.BO.DokumentDatum > item2.BO.DokumentDatum)
								{
									return -1;
								} 
								else if (item1.BO.DokumentDatum < item2.BO.DokumentDatum)
								{
									return 1;
								}
								return 0;
						});

						// The check compares by reference. A lost selection falls back to the
						// first item, or to null when the list is empty, and the field is set
						// directly, so no CurrentEXTDOK change notification is raised.
						if(tmpitem != null && !ExtDokumentList.Any(x => x == tmpitem))
						{
							_currentEXTDOK = ExtDokumentList.FirstOrDefault();
						}
					}

					ScheduleUpdateBinaryData();
			}, EDKMApplicationSource.Application.UITaskScheduler);
		}

		public async Task<List<ExtDokumentBO>> LoadExtDokumentList(int bewohnerid)
		{
			// The local documents, each telling whether its file is on the device; their newer
			// versions are asked from the server.
			ServiceResponse<List<ExtDokumentBO>> response = await EDKMApplicationSource.Application.CoreBackend.GetExtDokumentsBO(_dokkat, bewohnerid, true, EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant);
			if (response == null || response.HasError)
			{
				return null;
			}
			// A copy of the payload, newest DokumentDatum first.
			return new List<ExtDokumentBO>(response.Payload.OrderByDescending(x=>x.BO.DokumentDatum));
		}

		/// <summary>
		/// Starts one task per item that lacks local content; each task captures its own item,
		/// blocks on Sync until the scheduled download call returns, then refreshes command states.
		/// The lock covers only enumerating the list and starting the tasks.
		/// </summary>
		private void ScheduleUpdateBinaryData()
		{
			lock (_extdok_lock)
			{
				foreach (var item in ExtDokumentList.Where(x => !x.HasContentInLocalDB))
				{
					Task.Factory.StartNew(()=>{ 
						EDKMApplicationSource.Application.CoreBackend.ScheduleUpdateBinaryData(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, item.GlobalID, EnumBinaryDataType.ExtDokument, TimeSpan.Zero, 1).Sync();
						EnableDisable();					
					});
				}
			}
		}

		#region StateManagement
		/// <summary>
		/// Only the GlobalID of the selection is stored, and OnLoadState resolves it against
		/// ExtDokumentList, so the selection comes back only if the list already holds that item.
		/// </summary>
		public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);

			if(CurrentEXTDOK != null)
			{
				storage.Set("CurrentItemExtDok", CurrentEXTDOK.GlobalID);
			}
		}

		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);

			CurrentEXTDOK = ExtDokumentList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItemExtDok"));
		}
		#endregion
		#region Parameters
		/// <summary>
		/// The "0" defaults make sure the keys exist when OnLoadDataAsync reads them; they parse to
		/// ID 0.
		/// </summary>
		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();
			Parameters.Add("BewohnerID", "0");
			Parameters.Add("DokKatID", "0");
			Parameters.Add("ViewID", "0");
		}
		#endregion
		#region Commands

		/// <summary>
		/// Each key registered here must match the string used by its lookup property below, which
		/// otherwise returns null.
		/// </summary>
		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
			Commands.Add(new PageCommand<Guid>("AbsetzenCommand", OnAbsetzenCommand));
			Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
			Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
			Commands.Add(new PageCommand("AddCommand", OnAddCommand));
		}

		public PageCommand AddCommand
		{
			get
			{
				return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand");
			}
		}

		public PageCommand<Guid> OpenCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenCommand");
			}
		}

		public PageCommand<Guid> AbsetzenCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "AbsetzenCommand");
			}
		}

		public PageCommand<Guid> EditCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditCommand");
			}
		}

		public PageCommand<Guid> DeleteCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand");
			}
		}
		#endregion
		#region FeatureStates

		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
		}

		public FeatureState ImportNewMediaFS
		{
			get
			{
				return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS");
			}
		}
		#endregion
		public ObservableCollection<ExtDokumentBO> ExtDokumentList
		{
			get
			{
				return _extDokumentList;
			}
			protected set
			{
				if (value == ExtDokumentList)
					return;
				_extDokumentList = value;
				OnPropertyChanged("ExtDokumentList");
			}
		}

		/// <summary>
		/// Created on first access over ExtDokumentList under its own lock, then cached for later
		/// calls.
		/// </summary>
		public CollectionView<ExtDokumentBO> FilteredExtDokumentList
		{
			get 
			{
				lock(_filteredExtDokumentList_lock)
				{
					if (_filteredExtDokumentList == null)
					{
						_filteredExtDokumentList = new CollectionView<ExtDokumentBO>(ExtDokumentList);
					}
					return _filteredExtDokumentList;
				}
			}
		}

		public string FullTextSearch
		{
			get
			{
				return _fullTextSearch;
			}
			set 
			{
				// Input is ignored while the view is loading; otherwise the new text is stored and
				// announced, and the filter is rebuilt.
				if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
					return;
				_fullTextSearch = value;
				OnPropertyChanged("FullTextSearch");
				UpdateFilter();
			}
		}

		public ExtDokumentBO CurrentEXTDOK
		{
			get
			{
				return _currentEXTDOK;
			}
			set 
			{
				if (value == CurrentEXTDOK)
					return;
				_currentEXTDOK = value;
				OnPropertyChanged("CurrentEXTDOK");
			}
		}

		/// <summary>
		/// Case-insensitive substring match on DokumentName or DokumentUrsprung, and an empty
		/// search matches everything. For example, "Arzt" becomes "arzt" and matches
		/// "arztbrief.pdf". Results are ordered by DokumentDatum and then reversed, so newest
		/// first.
		/// </summary>
		private void UpdateFilter()
		{
			string fulltextsearch = FullTextSearch?.ToLower();
			Predicate<ExtDokumentBO> fulltextcond;

			if (String.IsNullOrEmpty(FullTextSearch))
				fulltextcond = (b) => { return true; };
			else
				fulltextcond = (b) => {
					return (!String.IsNullOrEmpty(b.BO.DokumentName) && b.BO.DokumentName.ToLower().Contains(fulltextsearch)) || 
						(!String.IsNullOrEmpty(b.BO.DokumentUrsprung) && b.BO.DokumentUrsprung.ToLower().Contains(fulltextsearch)); 
				};
			FilteredExtDokumentList.Filter = (b) => { return fulltextcond(b); };
			FilteredExtDokumentList.OrderBy = (b) => { return b.DokumentDatum; };
			FilteredExtDokumentList.Reverse = true;
		}


		public void OnAddCommand()
		{
			// The edit view receives the BewohnerID, a CreateNew flag and the category as its
			// integer text.
			NavigateToAsync("EXTDOC_EDIT", PrepareParams(new object[] { "BewohnerID", _bewohnerid, "CreateNew", "1", "DokumentKategorie", ((Int32)_dokkat).ToString() }));
		}

		public void OnEditCommand(Guid id)
		{
			var current = ExtDokumentList.FirstOrDefault(x => x.GlobalID == id);
			if (current == null)
				return;
			CurrentEXTDOK = current;
			NavigateToAsync("EXTDOC_EDIT", PrepareParams(new object[] { "ExtDokumentID", current.GlobalID, "EditMode", "1" }));

		}

		/// <summary>
		/// Asks the view for an end date, which defaults to now. If one is chosen, it sets Bis,
		/// stamps the modifier and time, and writes the document. If the write fails, it shows the
		/// error and restores the three previous values.
		/// </summary>
		public async void OnAbsetzenCommand(Guid id)
		{
			var current = ExtDokumentList.FirstOrDefault(x => x.GlobalID == id);
			if (current == null)
				return;
			CurrentEXTDOK = current;
			BrowseAbsetzenArgs args = new BrowseAbsetzenArgs(DateTimeOffset.Now, String.Empty);
			await RequestViewAction(args);
			if (args.Chosen)
			{
				var orig = current.BO.Bis;
				var origbyid = current.BO.ModifiedBy;
				var origon = current.BO.ModifiedOn;

				current.BO.Bis = args.AbsetzenDate;
				current.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				current.BO.ModifiedOn = DateTime.Now;

				ServiceResponse<ExtDokumentBO> response = await EDKMApplicationSource.Application.CoreBackend.WriteExtDokument(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, current, null);
				if (response == null || response.HasError)
				{
					// A null response is reported with the GeneralError code.
					await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty);
					current.BO.Bis = orig;
					current.BO.ModifiedBy = origbyid;
					current.BO.ModifiedOn = origon;
				}
				else
				{
					EnableDisable ();
				}
			}
		}

		public async void OnOpenCommand(Guid id)
		{
			var current = ExtDokumentList.FirstOrDefault(x => x.GlobalID == id);
			if (current == null)
				return;

			CurrentEXTDOK = current;

			// Opens only a file already held locally; items without local content wait for the
			// downloads queued by ScheduleUpdateBinaryData. The stream is disposed once launched.
			if (current.HasContentInLocalDB)
			{
				ServiceResponse<Stream> response = await EDKMApplicationSource.Application.CoreBackend.GetBinaryData(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, EDKMApplicationSource.Application.CurrentUser, current.GlobalID, EnumBinaryDataType.ExtDokument, false);
				if (response.HasError || response.Payload == null)
				{
					return;
				}
				await LaunchFileAsync(current.BO.DokumentName, response.Payload);
				response.Payload.Dispose();
			}
		}

		/// <summary>
		/// Soft delete: the document is marked inactive, and LoschBemerkung records the local time
		/// in "G" format, the user's Kuerzel2 and the entered remark. The item leaves the list only
		/// after the write succeeds.
		/// </summary>
		public async void OnDeleteCommand(Guid id)
		{
			var current = ExtDokumentList.FirstOrDefault(x => x.GlobalID == id);
			if (current == null)
				return;

			BrowseLoschBemerkungArgs args = new BrowseLoschBemerkungArgs(String.Empty);
			await RequestViewAction(args);
			if (args.Chosen)
			{
				current.BO.IsActive = false;
				current.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				current.BO.ModifiedOn = DateTime.Now;
				current.BO.LoschBemerkung = String.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

				ServiceResponse<ExtDokumentBO> response = await EDKMApplicationSource.Application.CoreBackend.WriteExtDokument(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, current, null);
				if (response == null || response.HasError)
				{
					return;
				}
				ExtDokumentList.Remove(current);

				EnableDisable ();
			}
		}

		/// <summary>
		/// Open is always enabled. Add needs the parent view's Extins right, and edit, absetzen and
		/// delete need Extupd, all of them only outside emergency mode. Per item, edit and absetzen
		/// also need BisDatum to be empty, but delete does not.
		/// </summary>
		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = !AsyncSavingInProgress;
			OpenCommand.Enabled = true;
			AddCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(_parentViewID).Extins && !EDKMApplicationSource.Application.EmergencyMode;
			EditCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(_parentViewID).Extupd && !EDKMApplicationSource.Application.EmergencyMode;
			AbsetzenCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(_parentViewID).Extupd && !EDKMApplicationSource.Application.EmergencyMode;
			DeleteCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(_parentViewID).Extupd && !EDKMApplicationSource.Application.EmergencyMode;

			foreach (var item in ExtDokumentList)
			{
				item.EditEnabled = EditCommand.Enabled && !item.BisDatum.HasValue;
				item.AbsetzenEnabled = AbsetzenCommand.Enabled && !item.BisDatum.HasValue;
				item.DeleteEnabled = DeleteCommand.Enabled;
			}
		}
	}
}
