/*
 * View logic for a resident's list of doctor findings under view ID ARZTDIAG. Loading reads the
 * BewohnerID parameter, fetches the list from CoreBackend newest first and fills ArztBefundList.
 * Later refreshes and list-change notifications sync that collection in place on the UI scheduler,
 * while single-item notifications merge into the matching entry. FilteredArztBefundList is a
 * lazily created view over the same collection whose filter is rebuilt from FullTextSearch.
 * Commands navigate to ARZTDIAG_EDIT or write a record through CoreBackend, and OnEnableDisable
 * derives command and per-item flags from the user's access rights and emergency mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;


using Zendanix.Belmerel.Shared;

using DORRIVIKApplicationSource = DORRIVIK.Shared.DORRIVIKApplicationSource;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
	public class ArztBefundVL : DORRIVIKViewLogicBase
	{
		/// <summary>
		/// Set from the BewohnerID parameter; it is 0 when the parameter keeps its default "0" or
		/// fails to parse.
		/// </summary>
		public int _bewohnerid;
		public ObservableCollection<ArztBefundBO> _arztBefundList = new ObservableCollection<ArztBefundBO>();
		/// <summary>
		/// Created on first access of FilteredArztBefundList under _filteredArztBefundList_lock, so
		/// concurrent first reads get one instance.
		/// </summary>
		CollectionView<ArztBefundBO> _filteredArztBefundList;
		object _filteredArztBefundList_lock = new object();
		[ViewLogicState]
		string _fullTextSearch = string.Empty;
		public ArztBefundBO _currentARZTBEFUND;

		protected override string ViewID { get { return "ARZTDIAG"; } }
		protected override int? BewohnerID
		{
			get
			{
				return _bewohnerid;
			}
		}
		protected override EnumDokumentKategorie? ExtDokumenteKategorie
		{
			get
			{
				return EnumDokumentKategorie.ArztBef;
			}
		}

		protected override void OnLocalBOListChanged(Type t)
		{
			base.OnLocalBOListChanged(t);

			// Any list change for this type triggers a full resync through RefreshArztBefunds;
			// other types only reach the base handler.
			if (t == typeof(ArztBefundBO))
				LongActionAsync(RefreshArztBefunds);
		}

		protected override void OnLocalBOChanged(object BO)
		{
			base.OnLocalBOChanged(BO);

			if (BO == null) return;

			// Exact type comparison, so a subclass of ArztBefundBO does not match. An id that is
			// not in the list is ignored; new records only appear through a list refresh.
			if (BO.GetType() == typeof(ArztBefundBO))
			{
				ArztBefundBO b = BO as ArztBefundBO;

				// Update single item, because update may be coming from another view
				ArztBefundBO ArztBefundItem = ArztBefundList.FirstOrDefault(x => x.GlobalID == b.GlobalID);

				if (ArztBefundItem != null)
					ArztBefundItem.BO.Merge(b.BO);
			}
		}

		protected override async Task OnLoadDataAsync()
		{
			await base.OnLoadDataAsync();
			int.TryParse(this.Parameters["BewohnerID"], out _bewohnerid); // required
			// Cleared before the await, so the list is empty while loading and stays empty when
			// LoadArztBefundList returns null.
			ArztBefundList.Clear();
			List<ArztBefundBO> list = await LoadArztBefundList(_bewohnerid);
			if (list != null)
				foreach (ArztBefundBO item in list)
					ArztBefundList.Add(item);
		}

		protected override async Task OnRefreshDataAsync()
		{
			await base.OnRefreshDataAsync();
			int.TryParse(this.Parameters["BewohnerID"], out _bewohnerid); // required
			await RefreshArztBefunds();
		}

		/// <summary>
		/// Runs the continuation on UITaskScheduler so the collection and CurrentARZTBEFUND change
		/// on the UI thread. The returned task completes normally even when the load fails, because
		/// the continuation checks IsFaulted before touching Result and just returns.
		/// </summary>
		protected Task RefreshArztBefunds()
		{
			return LoadArztBefundList(_bewohnerid).ContinueWith(t1 =>
			{
				ArztBefundBO tmpitem = CurrentARZTBEFUND;

				if (t1.IsFaulted || t1.Result == null)
				{
					return;
				}

				var list = t1.Result;
				// Entries are matched by GlobalID. A match is merged only when the local
				// ModifiedOn is earlier, so equal or newer local edits are kept. The comparer
				// returns -1 when item1's ArztBefundDatum is later, giving newest-first order.
				ArztBefundList.SyncList(list, x => x.GlobalID, (target, source) =>
					   {
						   if (target.BO.ModifiedOn < source.BO.ModifiedOn)
							   target.BO.Merge(source.BO);
					   },
					   (item1, item2) => item1.BO.ArztBefundDatum > item2.BO.ArztBefundDatum ? -1 : (item1.BO.ArztBefundDatum < item2.BO.ArztBefundDatum ? 1 : 0));


				// Reference check: if the previously selected item is no longer in the list, the
				// first entry is selected, or null when the list is empty. A null selection is
				// left alone.
				if (tmpitem != null && ArztBefundList.FirstOrDefault(x => x == tmpitem) == null) CurrentARZTBEFUND = ArztBefundList.FirstOrDefault();

			}, DORRIVIKApplicationSource.Application.UITaskScheduler);
		}

		/// <summary>
		/// Returns null on a null or error response, otherwise a new list sorted by ArztBefundDatum
		/// descending.
		/// </summary>
		public async Task<List<ArztBefundBO>> LoadArztBefundList(int bewohnerid)
		{
			ServiceResponse<List<ArztBefundBO>> resp = await DORRIVIKApplicationSource.Application.CoreBackend.GetArztBefundList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid, true);

			if (resp == null || resp.HasError)
				return null;

			return new List<ArztBefundBO>(resp.Payload.OrderByDescending(x => x.BO.ArztBefundDatum));
		}

		#region State

		/// <summary>
		/// Stores only the selected item's GlobalID under "CurrentItem", and nothing when no item
		/// is selected.
		/// </summary>
		public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);

			// Save current item
			if (CurrentARZTBEFUND != null)
			{
				storage.Set("CurrentItem", CurrentARZTBEFUND.GlobalID);
			}
		}

		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);

			// Matches against whatever ArztBefundList holds at this point, so the selection is
			// only restored if the list is already loaded; no match sets it to null.
			CurrentARZTBEFUND = ArztBefundList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));

		}

		#endregion

		#region Parameters

		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();

			// Default "0" is what _bewohnerid falls back to when the caller supplies no
			// BewohnerID.
			Parameters.Add("BewohnerID", "0"); // required parameter!

		}

		#endregion

		#region Commands

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			Commands.Add(new PageCommand("AddCommand", OnAddCommand));
			Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
			Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
			Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
			Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
		}

		/// <summary>
		/// Each getter searches Commands by key on every access and yields null if that key was
		/// never added.
		/// </summary>
		public PageCommand AddCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand"); } }
		public PageCommand<Guid> OpenCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenCommand"); } }
		public PageCommand<Guid> EditCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditCommand"); } }
		public PageCommand<Guid> ReiterCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "ReiterCommand"); } }
		public PageCommand<Guid> DeleteCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand"); } }

		#endregion

		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
		}

		public FeatureState ImportNewMediaFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS"); } }

		public ObservableCollection<ArztBefundBO> ArztBefundList
		{
			get
			{
				return _arztBefundList;
			}
			protected set
			{
				// Reference comparison. FilteredArztBefundList keeps wrapping the collection it
				// was first created over, even if this setter replaces it.
				if (value == ArztBefundList)
					return;

				_arztBefundList = value;
				OnPropertyChanged("ArztBefundList");
			}
		}

		public CollectionView<ArztBefundBO> FilteredArztBefundList
		{
			get
			{
				lock (_filteredArztBefundList_lock)
				{
					if (_filteredArztBefundList == null)
						_filteredArztBefundList = new CollectionView<ArztBefundBO>(ArztBefundList);

					return _filteredArztBefundList;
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
				// Equal values and any change while Status is Loading are ignored, so the filter
				// is not rebuilt in those cases.
				if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
					return;

				_fullTextSearch = value;
				OnPropertyChanged("FullTextSearch");
				UpdateFilter();
			}
		}

		public ArztBefundBO CurrentARZTBEFUND
		{
			get { return _currentARZTBEFUND; }
			set
			{
				if (value == CurrentARZTBEFUND)
					return;

				_currentARZTBEFUND = value;
				OnPropertyChanged("CurrentARZTBEFUND");
			}
		}

		/// <summary>
		/// Rebuilds the filter predicate and sort on FilteredArztBefundList from FullTextSearch.
		/// The search term is lowercased once, and an item passes when BefundName, FachPersonName
		/// or BefundBemerkung contains it, ignoring case. Example: "blut" matches a BefundName of
		/// "Blutbild".
		/// </summary>
		void UpdateFilter()
		{
			Predicate<ArztBefundBO> fulltextcond;
			string fulltextsearch = FullTextSearch?.ToLower();

			// Null or empty search accepts every item.
			if (String.IsNullOrEmpty(FullTextSearch))
				fulltextcond = b => true;
			else
				fulltextcond = b =>
				{
					if (!String.IsNullOrEmpty(b.BefundName) && b.BefundName.ToLower().Contains(fulltextsearch)) return true;
					if (!String.IsNullOrEmpty(b.FachPersonName) && b.FachPersonName.ToLower().Contains(fulltextsearch)) return true;
					if (!String.IsNullOrEmpty(b.BO.BefundBemerkung) && b.BO.BefundBemerkung.ToLower().Contains(fulltextsearch)) return true;

					return false;
				};

			FilteredArztBefundList.Filter = b =>fulltextcond(b);
			// Sorting by ArztBefundDatum with Reverse set gives newest first, the same order
			// LoadArztBefundList and SyncList produce.
			FilteredArztBefundList.OrderBy = t => t.ArztBefundDatum;
			FilteredArztBefundList.Reverse = true;
		}

		#region Commands

		public void OnAddCommand()
		{
			// No ArztBefundID is passed; CreateNew "1" and the resident id tell the edit view to
			// start a new record.
			NavigateToAsync("ARZTDIAG_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
		}

		void OnOpenCommand(Guid id)
		{
			var item = ArztBefundList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null) return;

			 CurrentARZTBEFUND = item;
			// Opens without the EditMode flag that OnEditCommand adds.
			NavigateToAsync("ARZTDIAG_EDIT", PrepareParams("ArztBefundID", item.GlobalID));
		}

		public void OnEditCommand(Guid id)
		{
			var item = ArztBefundList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null) return;

			 CurrentARZTBEFUND = item;
			NavigateToAsync("ARZTDIAG_EDIT", PrepareParams("ArztBefundID", item.GlobalID, "EditMode", "1"));
		}

		/// <summary>
		/// async void, so exceptions cannot be awaited by the command caller. After the dialog, a
		/// chosen id is written; choosing none on an item that has one asks for confirmation and
		/// writes null; otherwise it returns. EnableDisable also runs when the dialog was not
		/// confirmed.
		/// </summary>
		async void OnReiterCommand(Guid id)
		{
			var item = ArztBefundList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null) return;
			var args = new BrowseReiterTypArgs(item.BO.ReiterTypID);
			await RequestViewAction(args);
			if (args.Chosen == true)
			{
				if (args.ReiterTypID.HasValue)
				{
					var serialgroup = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
					item.BO.ReiterTypID = args.ReiterTypID;
					var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteArztBefund(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialgroup);
					if (response == null || response.HasError) return;
					// Copies the state returned by the backend into the local item.
					item.BO.Merge(response.Payload.BO);
				}
				else if (item.BO.ReiterTypID.HasValue)
				{
					if (await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), string.Empty, MessageButton.YesNo) != MessageResult.Yes)
						return;
					var serialgroup = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
					item.BO.ReiterTypID = null;
					var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteArztBefund(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialgroup);
					if (response == null || response.HasError) return;
					item.BO.Merge(response.Payload.BO);
				}
				else
					return;
			}
			EnableDisable();
		}

		/// <summary>
		/// Soft delete: the record is marked inactive, stamped with the current user and time, and
		/// its LoschBemerkung is built as local time in "G" format, the user's Kuerzel2 and the
		/// entered comment. The item leaves ArztBefundList only after the write succeeds.
		/// </summary>
		async void OnDeleteCommand(Guid id)
		{
			var item = ArztBefundList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null) return;
			var args = new BrowseLoschBemerkungArgs(String.Empty);
			await RequestViewAction(args);
			if (args.Chosen == true)
			{
				item.BO.IsActive = false;
				item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				// DateTime.Now is converted to a DateTimeOffset with the machine's local offset.
				item.BO.ModifiedOn = DateTime.Now;
				item.BO.LoschBemerkung = String.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);
				var serialgroup = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
				var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteArztBefund(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialgroup);
				if (response == null || response.HasError) return;

				ArztBefundList.Remove(item);
				EnableDisable();
			}
		}

		#endregion

		/// <summary>
		/// GoBack is always disabled. Add, Edit, Reiter and Delete each need their access right and
		/// no emergency mode, and Delete uses the Update right. Per item, editing additionally
		/// requires an active record without AbgesetztDatum.
		/// </summary>
		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = false;
			AddCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
			OpenCommand.Enabled = true;
			EditCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
			ReiterCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !DORRIVIKApplicationSource.Application.EmergencyMode;
			DeleteCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;

			foreach (var item in ArztBefundList)
			{
				item.EditEnabled = EditCommand.Enabled && item.BO.IsActive && !item.BO.AbgesetztDatum.HasValue;
				item.ReiterEnabled = ReiterCommand.Enabled;
				item.DeleteEnabled = DeleteCommand.Enabled;
			}
		}
	}
}
