/*
 * Loads one resident's social-care entries through the core backend, using the ID passed in the
 * "BewohnerID" parameter, and keeps them in an observable list sorted with the newest date first.
 * A filtered view over that list is built lazily and is narrowed by the full-text search. When
 * objects change locally or the list is refreshed, the new data is merged into the existing items
 * instead of replacing them, and the current selection is kept where it is still present. Commands
 * open the edit view, set or clear the Reiter type, or mark an entry inactive with a deletion
 * note. OnEnableDisable sets the command flags and each item's flags from the user's access rights
 * and emergency mode.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
#endregion

namespace DORRIVIK.Shared.VL
{
	public  class SozBetreuVL: DORRIVIKViewLogicBase
	{
		#region Properties

		protected override string ViewID
		{
			get
			{
				return "SOZBETREU";
			}
		}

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
				return EnumDokumentKategorie.SozialBetr;
			}
		}

		/// <summary>
		/// Parsed from the "BewohnerID" parameter on each load and refresh; if the text is not an
		/// integer, int.TryParse sets this to 0.
		/// </summary>
		public int _bewohnerid = 0;
		
		#region List SozBetreuList
		
		private CollectionView<SozBetreuBO> _filteredSozBetreuList;
		
		public ObservableCollection<SozBetreuBO> _sozBetreuList = new ObservableCollection<SozBetreuBO>();
		public ObservableCollection<SozBetreuBO> SozBetreuList
		{
			get { return _sozBetreuList; }
			protected set
			{
				if (value == SozBetreuList)
				{
					return;
				}
				_sozBetreuList = value;
				OnPropertyChanged("SozBetreuList");
			}
		}
		
		private object _filteredSozBetreuList_lock = new object();
		
		/// <summary>
		/// Built on first read over the collection that SozBetreuList holds at that moment; the
		/// lock makes concurrent first reads share one instance.
		/// </summary>
		public CollectionView<SozBetreuBO> FilteredSozBetreuList
		{
			get
			{
				lock (_filteredSozBetreuList_lock)
				{
					if (_filteredSozBetreuList == null)
					{
						_filteredSozBetreuList = new CollectionView<SozBetreuBO>(SozBetreuList);
					}

					return _filteredSozBetreuList;
				}
			}
		}

		#endregion

		#region FullTextSearch

		[ViewLogicState]
		private string _fullTextSearch = string.Empty;
		public string FullTextSearch
		{
			get { return _fullTextSearch; }
			set
			{
				// Setting the same text, or any text while the view logic is Loading, is ignored,
				// so no change notification and no filter update happens then.
				if (string.Equals(value, this.FullTextSearch) || this.Status == EnumViewLogicState.Loading)
				{
					return;
				}
				_fullTextSearch = value;
				this.OnPropertyChanged("FullTextSearch");
				this.UpdateFilter();
			}
		}


		#endregion

		#region CurrentSOZBETREU

		public SozBetreuBO _currentSOZBETREU;
		public SozBetreuBO CurrentSOZBETREU
		{
			get { return _currentSOZBETREU; }
			set
			{
				if (value == CurrentSOZBETREU)
				{
					return;
				}
				_currentSOZBETREU = value;
				OnPropertyChanged("CurrentSOZBETREU");
			}
		}

		
		#endregion

		#endregion

		#region Event handler

		/// <summary>
		/// Any change to the SozBetreuBO list reloads the entries as a long background action.
		/// </summary>
		protected override void OnLocalBOListChanged(Type t)
		{
			base.OnLocalBOListChanged(t);
			if (t == typeof(SozBetreuBO))
			{
				LongActionAsync(() => RefreshSozBetreus());
			}
		}

		/// <summary>
		/// A single changed object is merged into the list item with the same GlobalID; objects
		/// with no match in the list are ignored, so new entries only appear through a list
		/// refresh.
		/// </summary>
		protected override void OnLocalBOChanged(object BO)
		{
			base.OnLocalBOChanged(BO);
			if (BO == null)
			{
				return;
			}

			if (BO.GetType() == typeof(SozBetreuBO))
			{
				if (BO != null)
				{
					var changed = BO as SozBetreuBO;
					var target = SozBetreuList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
					if (target != null)
					{
						target.BO.Merge(changed.BO);
					}
				}
			}
		}

		#endregion

		#region Data load and refresh

		protected override async Task OnLoadDataAsync()
		{
			await base.OnLoadDataAsync();

			// The key always exists because OnInitializeParameters adds it with "0".
			int.TryParse(Parameters["BewohnerID"], out this._bewohnerid);

			// Clearing and refilling keeps the same collection instance, which the filtered view
			// wraps.
			this.SozBetreuList.Clear();
			foreach (var newobj in await this.LoadSozBetreuList(_bewohnerid))
			{
				this.SozBetreuList.Add(newobj);
			}
		}



		protected override async Task OnRefreshDataAsync()
		{
			await base.OnRefreshDataAsync();
			int.TryParse(Parameters["BewohnerID"], out this._bewohnerid);
			await this.RefreshSozBetreus();
		}

		/// <summary>
		/// Reloads the entries and syncs them into the existing list on the UI task scheduler,
		/// because that list is bound to the view. A faulted load or a null result leaves the list
		/// as it is.
		/// </summary>
		protected Task RefreshSozBetreus()
		{
			return this.LoadSozBetreuList(_bewohnerid).ContinueWith(t =>
				{
					var tmpitem = CurrentSOZBETREU;

					if (t.IsFaulted || t.Result == null)
					{
						return;
					}

					var newlist = t.Result;
					// Items are matched by GlobalID. An incoming BO is merged only when its
					// ModifiedOn is later, so a local copy that is newer or equally recent is
					// kept. The comparer returns -1 when item1 has the later SozBetreuDatum, so
					// the newest entry sorts first.
					SozBetreuList.SyncList(newlist, x => x.GlobalID,
                        (target, source) =>
                        {
                            if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                            {
                                target.BO.Merge(source.BO);
                            }
                        },
					                            (item1, item2) => item1.BO.SozBetreuDatum > item2.BO.SozBetreuDatum ? -1
					                                : item1.BO.SozBetreuDatum < item2.BO.SozBetreuDatum ? 1 : 0);

					// The selection is checked by reference. If the selected item is no longer in
					// the list, the first item is selected, or nothing if the list is empty. With
					// no previous selection, nothing changes.
					if (tmpitem != null && SozBetreuList.FirstOrDefault(x => x == tmpitem) == null)
					{
						CurrentSOZBETREU = SozBetreuList.FirstOrDefault();
					}
				}, DORRIVIKApplicationSource.Application.UITaskScheduler);
		}

		#endregion

		#region Load methods

		/// <summary>
		/// Returns null when the backend gives no response or reports an error; otherwise returns a
		/// new list sorted by SozBetreuDatum, newest first.
		/// </summary>
		public async Task<List<SozBetreuBO>> LoadSozBetreuList(int bewohnerid)
		{
			var result =
				await
				DORRIVIKApplicationSource.Application.CoreBackend.GetSozBetreuList(
					DORRIVIKApplicationSource.Application.CurrentAccount, 
					DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid, true);
			if (result == null || result.HasError)
			{
				return null;
			}

			return new List<SozBetreuBO>(result.Payload.OrderByDescending(x => x.BO.SozBetreuDatum));
		}

		#endregion

		#region Handling state save/resume events

		/// <summary>
		/// Only the GlobalID of the selected entry is stored, and nothing is stored when no entry
		/// is selected.
		/// </summary>
		public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);
			if (CurrentSOZBETREU != null)
			{
				storage.Set("CurrentItem", CurrentSOZBETREU.GlobalID);
			}
		}


		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);
			// The selection is restored by looking up the stored GlobalID in the current list; if
			// the list has no matching entry, the selection becomes null.
			CurrentSOZBETREU = SozBetreuList.FirstOrDefault(x => x.GlobalID == storage.Get<string, Guid>("CurrentItem"));
		}

		#endregion

		#region Init

		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();
			// The default "0" is a placeholder; the caller's navigation parameters provide the
			// real resident ID.
			this.Parameters.Add("BewohnerID", "0");
		}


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
		/// Each command property looks up its key as registered in OnInitializeCommands, so the key
		/// strings must match.
		/// </summary>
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

		public PageCommand<Guid> EditCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditCommand");
			}
		}

		public PageCommand<Guid> ReiterCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "ReiterCommand");
			}
		}

		public PageCommand<Guid> DeleteCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand");
			}
		}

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

		#region UI Helpers

		/// <summary>
		/// The search text is lowercased once, and an entry matches when its SozBetreuName or its
		/// BO.SozBetreuBemerkung contains it case-insensitively. For example, the search "Garten"
		/// matches the remark "im garten". An empty search keeps every entry. The view is then
		/// ordered by SozBetreuDatum and reversed, giving newest first, the same order as the list.
		/// </summary>
		private void UpdateFilter()
		{
			Predicate<SozBetreuBO> fulltextcond;
			var fulltextsearch = FullTextSearch?.ToLower();
			if (string.IsNullOrEmpty(FullTextSearch))
			{
				fulltextcond = (b => true);
			}
			else
			{
				fulltextcond = (b =>
					{
                        if (!string.IsNullOrEmpty(b.SozBetreuName) && b.SozBetreuName.ToLower().Contains(fulltextsearch))
                        {
                            return true;
                        }
                        if (!string.IsNullOrEmpty(b.BO.SozBetreuBemerkung) && b.BO.SozBetreuBemerkung.ToLower().Contains(fulltextsearch))
                        {
                            return true;
                        }
                        return false;
                    });
			}

			FilteredSozBetreuList.Filter = b => fulltextcond(b);
            FilteredSozBetreuList.OrderBy = b => b.SozBetreuDatum;
			FilteredSozBetreuList.Reverse = true;
		}


		#endregion

		#region Event handlers

		public void OnAddCommand()
		{
			// The resident ID and CreateNew "1" tell the edit view to create a new entry for this
			// resident.
			this.NavigateToAsync("SOZBETREU_EDIT", this.PrepareParams("BewohnerID", this._bewohnerid, "CreateNew", "1"));
		}

		private void OnOpenCommand(Guid id)
		{
			var sozbetreu = SozBetreuList.FirstOrDefault(x => x.GlobalID == id);
			if (sozbetreu == null)
			{
				return;
			}

			CurrentSOZBETREU = sozbetreu;
			// Open passes only the entry ID; EditCommand also passes EditMode "1".
			this.NavigateToAsync("SOZBETREU_EDIT", this.PrepareParams("SozBetreuID", sozbetreu.GlobalID));
		}

		public void OnEditCommand(Guid id)
		{
			var sozbetreu = SozBetreuList.FirstOrDefault(x => x.GlobalID == id);
			if (sozbetreu == null)
			{
				return;
			}

			CurrentSOZBETREU = sozbetreu;
			this.NavigateToAsync("SOZBETREU_EDIT",
			                     this.PrepareParams("SozBetreuID", sozbetreu.GlobalID, "EditMode", "1"));
		}


		/// <summary>
		/// The view chooses a Reiter type, starting from the current one. A non-null choice is
		/// written straight away. A null choice clears an existing type, but only after the user
		/// confirms. When the write succeeds, the server's BO is merged back into the item.
		/// </summary>
		private async void OnReiterCommand(Guid id)
		{
			var item = SozBetreuList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null)
			{
				return;
			}

			var args = new BrowseReiterTypArgs(item.BO.ReiterTypID);
			await this.RequestViewAction(args);
			if (args.Chosen)
			{
				if (args.ReiterTypID != null)
				{
					var serialGroupID = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
					item.BO.ReiterTypID = args.ReiterTypID;
					var response =
						await
						DORRIVIKApplicationSource.Application.CoreBackend.WriteSozBetreu(
							DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant,
							item, serialGroupID);
					if (response == null || response.HasError)
					{
						return;
					}
					item.BO.Merge(response.Payload.BO);
				}
				else
				{
					// Nothing to clear, so no prompt and no write.
					if (item.BO.ReiterTypID == null)
					{
						return;
					}

					if (
						await this.ShowMessageBoxAsync(
							DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"),
							string.Empty,
							MessageButton.YesNo) != MessageResult.Yes)
					{
						return;
					}

					var serialGroupID = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
					item.BO.ReiterTypID = null;
					var response =
						await
						DORRIVIKApplicationSource.Application.CoreBackend.WriteSozBetreu(
							DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant,
							item, serialGroupID);
					if (response == null || response.HasError)
					{
						return;
					}
					item.BO.Merge(response.Payload.BO);
				}
			}

			this.EnableDisable();
		}

		private async void OnDeleteCommand(Guid id)
		{
			var item = SozBetreuList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null)
			{
				return;
			}

			// The view collects a deletion remark; cancelling leaves the entry unchanged.
			var args = new BrowseLoschBemerkungArgs(string.Empty);
			await this.RequestViewAction(args);
			if (args.Chosen)
			{
				// The entry is marked inactive and written back, not deleted. It is taken out of
				// the local list only after the write succeeds.
				item.BO.IsActive = false;
				item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				item.BO.ModifiedOn = DateTimeOffset.Now;
				// The note combines the current local time in general "G" format, the user's
				// Kuerzel2 and the remark the user entered.
				item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);
				var serialGroupID = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
				var res = await DORRIVIKApplicationSource.Application.CoreBackend.WriteSozBetreu(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialGroupID);
				if (res == null || res.HasError)
				{
					return;
				}

				this.SozBetreuList.Remove(item);
				this.EnableDisable();
			}
		}

		#endregion

		#region Enable/disable

		/// <summary>
		/// Adding, editing, setting the Reiter and deleting each need their access right and need
		/// emergency mode to be off. Deleting uses the Update right. Opening is always enabled and
		/// going back is always disabled. Each list item gets the same flags as the commands.
		/// </summary>
		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = false;
			AddCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert
				&& !DORRIVIKApplicationSource.Application.EmergencyMode;
			OpenCommand.Enabled = true;
			EditCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update
				&& !DORRIVIKApplicationSource.Application.EmergencyMode;
			ReiterCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset
				&& !DORRIVIKApplicationSource.Application.EmergencyMode;
			DeleteCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update
				&& !DORRIVIKApplicationSource.Application.EmergencyMode;
			foreach (var item in SozBetreuList)
			{
				item.EditEnabled = EditCommand.Enabled;
				item.ReiterEnabled = ReiterCommand.Enabled;
				item.DeleteEnabled = DeleteCommand.Enabled;
			}
		}

		#endregion

	}
}
