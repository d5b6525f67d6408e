/*
 * Manages the list page for a resident's pain protocol entries. On load or refresh it reads the
 * BewohnerID parameter, fetches the entries from the core backend and fills one observable list.
 * Three lazily created collection views filter that list by full-text search and split it by
 * WundX. Local BO notifications either merge one changed entry into the list or trigger a full
 * resync on the UI scheduler. Commands navigate to the edit view, set or clear the Reiter, or
 * deactivate or close an entry and write it back, merging the server response on success.
 * OnEnableDisable derives page command states from the loading flags, access rights and emergency
 * mode, then sets each row's flags from that entry's state.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
	public class SchmerzprotVL : DORRIVIKViewLogicBase
    {
        /// <summary>
        /// Resident key used by every backend load and by navigation; it is refilled from the
        /// "BewohnerID" parameter on each load and refresh.
        /// </summary>
        private int _bewohnerid = 0;

        /// <summary>
        /// Three views over the same SchmerzprotList, each created by its property on first access
        /// over the collection instance current at that moment; the setter of SchmerzprotList does
        /// not rebuild them.
        /// </summary>
        private CollectionView<SchmerzprotAdapter> _filteredSchmerzprotList;
        private CollectionView<SchmerzprotAdapter> _leftSchmerzprotList;
        private CollectionView<SchmerzprotAdapter> _rightSchmerzprotList;

        private SchmerzprotAdapter _currentSCHMPROT = null;

        /// <summary>
        /// Load and refresh clear and refill this collection in place, so the views built on it
        /// keep following its contents.
        /// </summary>
        [ViewLogicState]
        private ObservableCollection<SchmerzprotAdapter> _SchmerzprotList = new ObservableCollection<SchmerzprotAdapter>();

        /// <summary>
        /// Each lock guards only the lazy creation of its own view, so concurrent first reads of a
        /// property get the same instance.
        /// </summary>
        private object _filteredSchmerzprotList_lock = new object();
        private object _leftSchmerzprotList_lock = new object();
        private object _rightSchmerzprotList_lock = new object();

        [ViewLogicState]
        private string _fullTextSearch = string.Empty;

        public SchmerzprotVL()
		{
		}

		protected override string ViewID
		{
			get
			{
				return "SCHMERZPROTOKOLL";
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
				return EnumDokumentKategorie.Schmerz;
			}
		}

        /// <summary>
        /// Only a change to the whole SchmerzprotBO list triggers a reload, which is started
        /// through LongActionAsync rather than awaited here.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(SchmerzprotBO))
            {
                LongActionAsync(RefreshSchmerzprots);
            }
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null)
                return;

            // The exact type is compared, so a subclass of SchmerzprotBO is not handled. The
            // change is merged into the entry with the same GlobalID, and nothing happens when no
            // entry matches.
            if (BO.GetType() == typeof(SchmerzprotBO))
            {
                var changedscmp = BO as SchmerzprotBO;

                var scmp = SchmerzprotList.FirstOrDefault(x => x.Item.GlobalID == changedscmp.GlobalID);
                scmp?.Item.BO.Merge(changedscmp.BO);
            }
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // TryParse writes 0 on failure, so a missing-number or non-numeric parameter leaves
            // _bewohnerid at 0; OnInitializeParameters registers "0" as the default.
            Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            SchmerzprotList.Clear();

            // A failed load returns null, which the ?? turns into an empty list, so the page ends
            // up empty instead of throwing.
            foreach (var scmp in await LoadSchmerzprotList(_bewohnerid) ?? new List<SchmerzprotAdapter>())
                SchmerzprotList.Add(scmp);

            // Filters and orderings are assigned after the list is filled, so the views pick up
            // the new content.
            UpdateFilter();
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            // Refresh empties the list first, so the SyncList in RefreshSchmerzprots starts from
            // an empty collection.
            _SchmerzprotList.Clear();

            await RefreshSchmerzprots();

            UpdateFilter();
        }

        /// <summary>
        /// Returns the continuation, so awaiting it waits for the list update as well as the load.
        /// The continuation runs on the UI task scheduler, so the observable list is only changed
        /// there.
        /// </summary>
        protected Task RefreshSchmerzprots()
        {
            return LoadSchmerzprotList(_bewohnerid).ContinueWith(
                (t) =>
                {
                    var scmp = CurrentSCHMPROT;

                    // On a faulted load or a null result, the current list and selection stay as
                    // they are.
                    if (!t.IsFaulted && t.Result != null)
                    {
                        var list = t.Result;

                        // Entries are matched by GlobalID, and an existing entry takes the server
                        // copy only when the server's ModifiedOn is later. The comparison returns
                        // -1 when item1 has the later SchmerzprotDatum, so entry A dated after
                        // entry B sorts before B, newest first.
                        SchmerzprotList.SyncList(
                            list,
                            x => x.Item.GlobalID,
                            (target, source) =>
                            {
                                if (target.Item.BO.ModifiedOn < source.Item.BO.ModifiedOn)
                                    target.Item.BO.Merge(source.Item.BO);
                            },
                            (item1, item2) => item1.Item.BO.SchmerzprotDatum > item2.Item.BO.SchmerzprotDatum ? -1 : item1.Item.BO.SchmerzprotDatum < item2.Item.BO.SchmerzprotDatum ? 1 : 0);

                        
                        // If the selected entry disappeared in the sync, the selection moves to
                        // the first entry, or to null when the list is empty; with no prior
                        // selection nothing is selected.
                        if (scmp != null && SchmerzprotList.FirstOrDefault(x => x == scmp) == null)
                        {
                            CurrentSCHMPROT = SchmerzprotList.FirstOrDefault();
                        }
                    }
                }, DORRIVIKApplicationSource.Application.UITaskScheduler);
        }

        private async Task<List<SchmerzprotAdapter>> LoadSchmerzprotList(int bewohnerid)
        {
            // Returns null on a null or error response, so callers can tell a failure from an
            // empty result.
            var rsp = await DORRIVIKApplicationSource.Application.CoreBackend.GetSchmerzprotList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid, DateTimeOffset.Now, DateTimeOffset.Now, true);

            if (rsp == null || rsp.HasError)
                return null;

            // Sorted by WundNr descending, then by SchmerzprotDatum descending, with each BO
            // wrapped in an adapter.
            return new List<SchmerzprotAdapter>(rsp.Payload.OrderByDescending(x => x.BO.WundNr).ThenByDescending(x => x.BO.SchmerzprotDatum).Select(x => new SchmerzprotAdapter(x)));
        }

        public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);

			if (CurrentSCHMPROT != null)
			{
				// Only the GlobalID is stored; OnLoadState resolves it again against the loaded
				// list.
				storage.Set("CurrentItem", CurrentSCHMPROT.Item.GlobalID);
			}
		}

		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);

			// If no entry has the stored GlobalID, the selection becomes null.
			CurrentSCHMPROT = SchmerzprotList.FirstOrDefault(x => x.Item.GlobalID == storage.Get<Guid>("CurrentItem"));
		}

		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();
			// Registers the default so later reads of Parameters["BewohnerID"] have a value to
			// parse.
			this.Parameters.Add("BewohnerID", "0");
		}

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			// These keys must match the strings the command properties below look up, otherwise a
			// property returns null.
			this.Commands.Add(new PageCommand("AddCommand", OnAddCommand));
			this.Commands.Add(new PageCommand<SchmerzprotAdapter>("OpenCommand", OnOpenCommand));
			this.Commands.Add(new PageCommand<SchmerzprotAdapter>("EditCommand", OnEditCommand));
			this.Commands.Add(new PageCommand<SchmerzprotAdapter>("ReiterCommand", OnReiterCommand));
			this.Commands.Add(new PageCommand<SchmerzprotAdapter>("DeleteCommand", OnDeleteCommand));
			this.Commands.Add(new PageCommand<SchmerzprotAdapter>("AbschliessenCommand", OnAbschliessenCommand));
			this.Commands.Add(new PageCommand("ReservemedikationCommand", OnReservemedikationCommand));
		}

		public PageCommand AddCommand
		{
			get
			{
				return (PageCommand)(this.Commands.FirstOrDefault(x => x.Key == "AddCommand"));
			}
		}

		public PageCommand<SchmerzprotAdapter> OpenCommand
		{
			get
			{
				return (PageCommand<SchmerzprotAdapter>)(this.Commands.FirstOrDefault(x => x.Key == "OpenCommand"));
			}
		}

		public PageCommand<SchmerzprotAdapter> EditCommand
		{
			get
			{
				return (PageCommand<SchmerzprotAdapter>)(this.Commands.FirstOrDefault(x => x.Key == "EditCommand"));
			}
		}

		public PageCommand<SchmerzprotAdapter> ReiterCommand
		{
			get
			{
				return (PageCommand<SchmerzprotAdapter>)(this.Commands.FirstOrDefault(x => x.Key == "ReiterCommand"));
			}
		}

		public PageCommand<SchmerzprotAdapter> DeleteCommand
		{
			get
			{
				return (PageCommand<SchmerzprotAdapter>)(this.Commands.FirstOrDefault(x => x.Key == "DeleteCommand"));
			}
		}

		public PageCommand<SchmerzprotAdapter> AbschliessenCommand
		{
			get
			{
				return (PageCommand<SchmerzprotAdapter>)(this.Commands.FirstOrDefault(x => x.Key == "AbschliessenCommand"));
			}
		}

		public PageCommand ReservemedikationCommand
		{
			get
			{
				return (PageCommand)(this.Commands.FirstOrDefault(x => x.Key == "ReservemedikationCommand"));
			}
		}

		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			this.FeatureStates.Add(new FeatureState("PropertyPanelFS"));
		}

		/// <summary>
		/// Looked up by the name registered in OnInitializeFeatureStates.
		/// </summary>
		public FeatureState PropertyPanelFS
		{
			get
			{
				return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "PropertyPanelFS");
			}
		}

		public ObservableCollection<SchmerzprotAdapter> SchmerzprotList
		{
			get
			{
				return this._SchmerzprotList;
			}
			protected set
			{
				// The comparison is by reference, so assigning the same instance raises no
				// PropertyChanged.
				if (value == this.SchmerzprotList)
					return;

				_SchmerzprotList = value;
				OnPropertyChanged("SchmerzprotList");
			}
		}

		/// <summary>
		/// Wraps one SchmerzprotBO with per-row enable flags that OnEnableDisable recomputes; each
		/// setter raises PropertyChanged only when the value actually changes.
		/// </summary>
		[DataContract]
		public class SchmerzprotAdapter : ItemAdapter<SchmerzprotBO>
		{
			private bool _editEnabled = false;
			private bool _abschliessenEnabled = false;
			private bool _reiterEnabled = false;
			private bool _deleteEnabled = false;

			public SchmerzprotAdapter(SchmerzprotBO adaptedbo)
				: base(adaptedbo, false)
			{
			}

			[DataMember]
			public bool EditEnabled
			{
				get
				{
					return this._editEnabled;
				}
				set
				{
					if (value == this.EditEnabled)
						return;

					_editEnabled = value;
					OnPropertyChanged("EditEnabled");
				}
			}

			[DataMember]
			public bool AbschliessenEnabled
			{
				get
				{
					return this._abschliessenEnabled;
				}
				set
				{
					if (value == this.AbschliessenEnabled)
						return;

					_abschliessenEnabled = value;
					OnPropertyChanged("AbschliessenEnabled");
				}
			}

			[DataMember]
			public bool ReiterEnabled
			{
				get
				{
					return this._reiterEnabled;
				}
				set
				{
					if (value == this.ReiterEnabled)
						return;

					_reiterEnabled = value;
					OnPropertyChanged("ReiterEnabled");
				}
			}

			[DataMember]
			public bool DeleteEnabled
			{
				get
				{
					return this._deleteEnabled;
				}
				set
				{
					if (value == this.DeleteEnabled)
						return;

					_deleteEnabled = value;
					OnPropertyChanged("DeleteEnabled");
				}
			}
		}

		public CollectionView<SchmerzprotAdapter> FilteredSchmerzprotList
		{
			get
			{
                lock (_filteredSchmerzprotList_lock)
                {
                    if (_filteredSchmerzprotList == null)
                        _filteredSchmerzprotList = new CollectionView<SchmerzprotAdapter>(SchmerzprotList);

                    return _filteredSchmerzprotList;
                }
			}
		}

		public CollectionView<SchmerzprotAdapter> LeftSchmerzprotList
		{
			get
			{
                lock (_leftSchmerzprotList_lock)
                {
                    if (_leftSchmerzprotList == null)
                        _leftSchmerzprotList = new CollectionView<SchmerzprotAdapter>(SchmerzprotList);

                    return _leftSchmerzprotList;
                }
            }
		}

		public CollectionView<SchmerzprotAdapter> RightSchmerzprotList
		{
			get
			{
                lock (_rightSchmerzprotList_lock)
                {
                    if (_rightSchmerzprotList == null)
                        _rightSchmerzprotList = new CollectionView<SchmerzprotAdapter>(SchmerzprotList);

                    return _rightSchmerzprotList;
                }
            }
		}

		public string FullTextSearch
		{
			get
			{
				return this._fullTextSearch;
			}
			set
			{
				// While the status is Loading, new search text is dropped, not queued; any other
				// change rebuilds the filters.
				if (string.Equals(value, this.FullTextSearch) || this.Status == EnumViewLogicState.Loading)
					return;

				_fullTextSearch = value;
				OnPropertyChanged("FullTextSearch");

				UpdateFilter();
			}
		}

		public SchmerzprotAdapter CurrentSCHMPROT
		{
			get
			{
				return this._currentSCHMPROT;
			}
			set
			{
				if (value == this.CurrentSCHMPROT)
					return;

				_currentSCHMPROT = value;
				OnPropertyChanged("CurrentSCHMPROT");
			}
		}

        private void UpdateFilter()
        {
			Predicate <SchmerzprotAdapter> fulltextcond;

			// The search ignores case by lowering both the term and the field text, e.g. "Knie"
			// becomes "knie" and matches a HauptschmerzenName of "Knieschmerz".
			var fulltextsearch = FullTextSearch?.ToLower();

			if (String.IsNullOrEmpty(FullTextSearch))
			{
				fulltextcond = (SchmerzprotAdapter b) => true;
			}
			else
			{
				// An entry matches when any of the three fields contains the term; null or empty
				// fields are skipped.
				fulltextcond = (SchmerzprotAdapter b) =>
				{
					if (!String.IsNullOrEmpty(b.Item.HauptschmerzenName) && b.Item.HauptschmerzenName.ToLower().Contains(fulltextsearch))
						return true;

					if (!String.IsNullOrEmpty(b.Item.BO.HauptschmerzenBemerkung) && b.Item.BO.HauptschmerzenBemerkung.ToLower().Contains(fulltextsearch))
						return true;

					if (!String.IsNullOrEmpty(b.Item.BO.SchmerzenSeit) && b.Item.BO.SchmerzenSeit.ToLower().Contains(fulltextsearch))
						return true;

					return false;
				};
			}

            FilteredSchmerzprotList.Filter = (SchmerzprotAdapter b) => fulltextcond(b);
            FilteredSchmerzprotList.OrderBy = (SchmerzprotAdapter b) => b.Item.BO.WundNr;

            // Entries split on WundX: 185 or less goes to the left view and above 185 to the
            // right, so WundX 185 lands left and 186 right; both sides are ordered by WundY.
            LeftSchmerzprotList.Filter = (SchmerzprotAdapter b) => fulltextcond(b) && b.Item.BO.WundX <= 185;
            LeftSchmerzprotList.OrderBy = (SchmerzprotAdapter b) => b.Item.BO.WundY;
				
			RightSchmerzprotList.Filter = (SchmerzprotAdapter b) => fulltextcond(b) && b.Item.BO.WundX > 185;
            RightSchmerzprotList.OrderBy = (SchmerzprotAdapter b) => b.Item.BO.WundY;
        }

		private void OnAddCommand()
		{
            // Opens the edit view with CreateNew set, passing the resident instead of an entry ID.
            NavigateToAsync("SCHMERZPROTOKOLL_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
		}

		private void OnOpenCommand(SchmerzprotAdapter item)
		{
			// Setting the selection before navigating means OnSaveState stores this entry.
			CurrentSCHMPROT = item;
			NavigateToAsync("SCHMERZPROTOKOLL_EDIT", PrepareParams("SchmerzprotID", item.Item.GlobalID)); 
		}

		private void OnEditCommand(SchmerzprotAdapter item)
		{
			CurrentSCHMPROT = item;
			// Same as Open, with EditMode "1" added.
			NavigateToAsync("SCHMERZPROTOKOLL_EDIT", PrepareParams("SchmerzprotID", item.Item.GlobalID, "EditMode", "1")); 
		}

		private async void OnReiterCommand(SchmerzprotAdapter item)
		{
			if(item == null)
				return;

			// The dialog starts from the current ReiterTypID. If Chosen, a non-null ID sets that
			// Reiter and a null ID means clearing it.
			var args = new BrowseReiterTypArgs(item.Item.BO.ReiterTypID);
			await RequestViewAction(args);

            if (args.Chosen)
            {
                if (args.ReiterTypID != null)
                {
                    item.Item.BO.ReiterTypID = args.ReiterTypID;

                    // The local BO already carries the new ReiterTypID before the write; on a
                    // failed write the method returns without merging.
                    var serialgroupid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);
                    var rsp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteSchmerzprot(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, serialgroupid);
                    if (rsp == null || rsp.HasError)
                        return;

                    item.Item.BO.Merge(rsp.Payload.BO);
                }
                else
                {
                    // There is nothing to clear, so the method returns without asking or writing.
                    if (item.Item.BO.ReiterTypID == null)
                        return;

                    // Clearing needs an explicit Yes; any other answer leaves the Reiter
                    // unchanged.
                    if (await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), String.Empty, MessageButton.YesNo) != MessageResult.Yes)
                        return;

                    item.Item.BO.ReiterTypID = null;

                    var serialgroupid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);
                    var rsp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteSchmerzprot(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, serialgroupid);
                    if (rsp == null || rsp.HasError)
                        return;

                    item.Item.BO.Merge(rsp.Payload.BO);
                }
			}
		}

		private async void OnDeleteCommand(SchmerzprotAdapter item)
		{
			// Ignores null and items no longer in the list, such as a row already removed by an
			// earlier delete.
			if (item == null ||  SchmerzprotList.FirstOrDefault(x => x == item) == null)
				return;

			var args = new BrowseLoschBemerkungArgs(String.Empty);
			await RequestViewAction(args);

			if (args.Chosen)
			{
                var data = item.Item;

                // The entry is marked inactive and written back with a deletion remark; the local
                // row is removed only after a successful write.
                data.BO.IsActive = false;
                data.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                data.BO.ModifiedOn = DateTime.Now;
				
				// The remark starts with the local time in general ("G") format and the user's
				// Kuerzel2, followed by the text entered in the dialog.
				data.BO.LoschBemerkung = $"{DateTimeOffset.Now.LocalDateTime:G} {DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2} {args.Bemerkung}";

                var rsp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteSchmerzprot(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, data);
                if (rsp == null || rsp.HasError)
                    return;

				SchmerzprotList.Remove(item);
				// Recomputes the command and row flags now that the list has changed.
				this.EnableDisable();
			}
		}

		private async void OnAbschliessenCommand(SchmerzprotAdapter item)
		{
			if (await ShowMessageBoxAsync(GetStringTranslation("AbschliessenMessage", "Möchten Sie wirklich den Schmerz abschliessen?"), 
				GetStringTranslation("AbschliessenCaption", "Abschliessen"), 
				MessageButton.YesNo) == MessageResult.Yes)
			{
                var date = DateTimeOffset.Now;

                // GultigBis is the later of now and SchmerzprotDatum, so an entry dated in the
                // future is closed at its own date, not before it.
                item.Item.BO.GultigBis = item.Item.BO.SchmerzprotDatum < date ? date : item.Item.BO.SchmerzprotDatum;
                item.Item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                item.Item.BO.ModifiedOn = date;

                var rsp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteSchmerzprot(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item);
				if (rsp == null || rsp.HasError)
					return;

                item.Item.BO.Merge( rsp.Payload.BO );
				
				// GultigBis now has a value, so the recomputation turns off Edit and Abschliessen
				// for this row.
				this.EnableDisable();
			}
		}

		private void OnReservemedikationCommand()
		{
			// Navigates to PFLEGEBERICHT_EDIT with the Reservemedikation flag; OnEnableDisable
			// keeps this command disabled.
			NavigateToAsync("PFLEGEBERICHT_EDIT", PrepareParams("BewohnerID", _bewohnerid.ToString(), "Reservemedikation", "1"));
		}

		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			// Back navigation and the Reservemedikation command are always disabled on this view.
			this.GoBackCommand.Enabled = false;

			// Every page command requires that no save, load or refresh is in progress. All except
			// Open also need the matching access right on this ViewID and no emergency mode:
			// Insert for Add, Reiterset for Reiter, and Update for Edit, Delete and Abschliessen.
			this.AddCommand.Enabled = !this.AsyncSavingInProgress && !this.AsyncLoadingInProgress && !this.AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
			this.OpenCommand.Enabled = !this.AsyncSavingInProgress && !this.AsyncLoadingInProgress && !this.AsyncRefreshingInProgress;
			this.EditCommand.Enabled = !this.AsyncSavingInProgress && !this.AsyncLoadingInProgress && !this.AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
			this.ReiterCommand.Enabled = !this.AsyncSavingInProgress && !this.AsyncLoadingInProgress && !this.AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Reiterset && !DORRIVIKApplicationSource.Application.EmergencyMode;
			this.DeleteCommand.Enabled = !this.AsyncSavingInProgress && !this.AsyncLoadingInProgress && !this.AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
			this.AbschliessenCommand.Enabled = !this.AsyncSavingInProgress && !this.AsyncLoadingInProgress && !this.AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
			this.ReservemedikationCommand.Enabled = false;

			// Row flags narrow the page flags: Edit and Abschliessen need an active entry without
			// GultigBis, Reiter needs an active entry, and Delete follows the page command alone.
			foreach (var item in this.SchmerzprotList)
			{
				item.EditEnabled = this.EditCommand.Enabled && item.Item.BO.IsActive && !item.Item.BO.GultigBis.HasValue;
				item.ReiterEnabled = this.ReiterCommand.Enabled && item.Item.BO.IsActive;
				item.DeleteEnabled = this.DeleteCommand.Enabled;
				item.AbschliessenEnabled = this.AbschliessenCommand.Enabled && item.Item.BO.IsActive && !item.Item.BO.GultigBis.HasValue;
			}
		}
	}
}
