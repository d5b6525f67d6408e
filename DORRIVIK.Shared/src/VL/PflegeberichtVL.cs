/*
 * Lists the care reports (PflegeberichtBO) of one resident, identified by the "BewohnerID"
 * parameter, and backs the page's search, open, edit, delete, Reiter and detail actions. Loading
 * clears and refills PflegeberichtList from the core backend, while refreshes and local list
 * changes merge the server list into the existing items keyed by GlobalID.
 * FilteredPflegeberichtList is a lazily built view over the same collection, and UpdateFilter
 * resets its filter and sort whenever FullTextSearch changes. Commands find their item by GlobalID
 * in PflegeberichtList, write changes through CoreBackend.WritePflegebericht and merge the
 * returned data back into the shown item. OnEnableDisable derives command and per-item flags from
 * loading state, access rights and emergency mode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class PflegeberichtVL : DORRIVIKViewLogicBase
    {
        /// <summary>
        /// Resident id parsed from the "BewohnerID" parameter on every load and refresh;
        /// int.TryParse leaves it 0 when the text is not a number, and 0 is also the parameter's
        /// registered default.
        /// </summary>
        private int _bewohnerid = 0;
        private ObservableCollection<PflegeberichtBO> _pflegeberichtList = new ObservableCollection<PflegeberichtBO>();
        private object _filteredPflegeberichtList_lock = new object();
        private CollectionView<PflegeberichtBO> _filteredPflegeberichtList;

        [ViewLogicState]
        private string _fullTextSearch = string.Empty;

        /// <summary>
        /// Selected report, kept across refreshes by RefreshPflegeberichts and persisted by its
        /// GlobalID in OnSaveState.
        /// </summary>
        private PflegeberichtBO _currentPB;

        public PflegeberichtVL()
        {
        }

        protected override string ViewID { get { return "PFLEGEBERICHT"; } }
        protected override int? BewohnerID { get { return _bewohnerid; } }
        protected override EnumDokumentKategorie? ExtDokumenteKategorie { get { return EnumDokumentKategorie.Pflbericht; } }

        /// <summary>
        /// A change to the whole PflegeberichtBO list triggers a full server refresh through
        /// LongActionAsync; other types are left to the base class.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(PflegeberichtBO))
            {
                LongActionAsync(RefreshPflegeberichts);
            }            
        }

        /// <summary>
        /// Merges a single locally changed report into the list entry with the same GlobalID.
        /// Unlike a refresh, this merge does not compare ModifiedOn, and a report that is not in
        /// the list is ignored rather than added.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null) return;

            if (BO.GetType() == typeof(PflegeberichtBO) && BO != null)
            {
                PflegeberichtBO changed = BO as PflegeberichtBO;

                PflegeberichtBO s = PflegeberichtList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                if (s != null)
                {
                    s.BO.Merge(changed.BO);
                }
            }
        }

        /// <summary>
        /// Replaces the list contents rather than merging: the list is cleared before the backend
        /// call, so a failed load (null result) leaves the page with an empty list.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            PflegeberichtList.Clear();

            var pflegebericht_list = await LoadPflegeberichtList(_bewohnerid);
            if (pflegebericht_list == null) return;
            foreach (var e in pflegebericht_list)
            {
                PflegeberichtList.Add(e);
            }
        }

        /// <summary>
        /// Re-reads the resident id in case the parameter changed, then merges instead of clearing,
        /// so existing item instances and the selection can survive.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            await RefreshPflegeberichts();
        }

        /// <summary>
        /// The returned task completes after the continuation has run on the application's
        /// UITaskScheduler, where the list is synchronised. IsFaulted is tested before Result
        /// because reading Result of a faulted task throws; both a failure and a null list leave
        /// the collection untouched.
        /// </summary>
        protected Task RefreshPflegeberichts()
        {
            return LoadPflegeberichtList(_bewohnerid).ContinueWith(t =>
            {
                var lastCurrentPB = CurrentPB;

                if (t.IsFaulted || t.Result == null) return;

                List<PflegeberichtBO> serverpflegebericht_list = t.Result;

                // SyncList receives GlobalID as key, a merge step and a comparison. The merge
                // copies server data only when the server's ModifiedOn is later, so a local copy
                // with an equal or later ModifiedOn is kept. The comparison puts later
                // EreignisDatum2 first: with item1 on the 5th and item2 on the 3rd it returns -1,
                // so item1 comes before item2.
                PflegeberichtList.SyncList(serverpflegebericht_list, x => x.GlobalID,
                    (target, source) =>
                    {
                        if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                        {
                            target.BO.Merge(source.BO);
                        }
                    },
                    (item1, item2) =>
                    {
                        if (item1.BO.EreignisDatum2 > item2.BO.EreignisDatum2) return -1;
                        if (item1.BO.EreignisDatum2 < item2.BO.EreignisDatum2) return 1;
                        return 0;
                    });

                // CurrentPB weiterverwenden wenn er noch verfügbar ist
                if (lastCurrentPB != null)
                {
                    // Compares by reference, so the selection survives only if the same instance
                    // is still in the list; otherwise the first, newest report becomes current, or
                    // null if the list is empty. A null previous selection stays null.
                    PflegeberichtBO latestPB = PflegeberichtList.FirstOrDefault(x => x == lastCurrentPB);
                    if (latestPB == null)
                    {
                        CurrentPB = PflegeberichtList.FirstOrDefault();
                    }
                }
            }, DORRIVIKApplicationSource.Application.UITaskScheduler);
        }

        /// <summary>
        /// Returns null for a missing or failed backend response, which callers treat as keeping
        /// what is shown; otherwise a new list sorted with the latest EreignisDatum2 first.
        /// Requests always use the current account and mandant.
        /// </summary>
        private async Task<List<PflegeberichtBO>> LoadPflegeberichtList(int bewohnerid)
        {
            var res = await DORRIVIKApplicationSource.Application.CoreBackend.GetPflegeberichtList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid, true);
            if (res == null || res.HasError)
            {
                return null;
            }

            return new List<PflegeberichtBO>(res.Payload.OrderByDescending(x => x.BO.EreignisDatum2));
        }

        /// <summary>
        /// Only the selected report's GlobalID is stored, under "CurrentItem"; nothing is written
        /// when no report is selected.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            if (CurrentPB != null)
            {
                storage.Set("CurrentItem", CurrentPB.GlobalID);
            }
        }

        /// <summary>
        /// Restores the selection by looking up the stored GlobalID in the current list, so it
        /// finds an item only if the list is already filled; otherwise CurrentPB becomes null.
        /// </summary>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            CurrentPB = PflegeberichtList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));
        }

        /// <summary>
        /// Registers "BewohnerID" with "0" so the parse in load and refresh has a value even when
        /// the caller passes none.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            Parameters.Add("BewohnerID", "0");
        }

        /// <summary>
        /// The keys registered here are the ones the command properties below search for; those
        /// properties return null until this has run.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("AddCommand", OnAddCommand));
            Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
            Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
            Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
            Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
            Commands.Add(new PageCommand<Guid>("DetailCommand", OnDetailCommand));
        }

        /// <summary>
        /// Each command property scans Commands by key and casts with as, so a missing key or a
        /// different generic type yields null.
        /// </summary>
        public PageCommand AddCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "AddCommand") as PageCommand; }
        }

        public PageCommand<Guid> OpenCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "OpenCommand") as PageCommand<Guid>; }
        }

        public PageCommand<Guid> EditCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "EditCommand") as PageCommand<Guid>; }
        }

        public PageCommand<Guid> ReiterCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "ReiterCommand") as PageCommand<Guid>; }
        }

        public PageCommand<Guid> DeleteCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "DeleteCommand") as PageCommand<Guid>; }
        }

        public PageCommand<Guid> DetailCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "DetailCommand") as PageCommand<Guid>; }
        }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
        }

        /// <summary>
        /// Looked up by name on every read; null until OnInitializeFeatureStates has added it.
        /// </summary>
        public FeatureState ImportNewMediaFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS"); }
        }

        /// <summary>
        /// The setter raises PropertyChanged only for a different instance;
        /// FilteredPflegeberichtList keeps wrapping the collection that existed when it was first
        /// read.
        /// </summary>
        public ObservableCollection<PflegeberichtBO> PflegeberichtList
        {
            get { return _pflegeberichtList; }
            protected set
            {
                if (value == PflegeberichtList) return;
                _pflegeberichtList = value;
                OnPropertyChanged("PflegeberichtList");
            }
        }

        /// <summary>
        /// Created once, under a lock so concurrent first reads share one view, over the
        /// PflegeberichtList instance of that moment.
        /// </summary>
        public CollectionView<PflegeberichtBO> FilteredPflegeberichtList
        {
            get
            {
                lock (_filteredPflegeberichtList_lock)
                {
                    if (_filteredPflegeberichtList == null)
                    {
                        this._filteredPflegeberichtList = new CollectionView<PflegeberichtBO>(PflegeberichtList);
                    }
                    return _filteredPflegeberichtList;
                }
            }
        }

        /// <summary>
        /// Ignored while Status is Loading and when the value is unchanged; otherwise it notifies
        /// and rebuilds the filter at once.
        /// </summary>
        public string FullTextSearch
        {
            get { return _fullTextSearch; }
            set
            {
                if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading) return;
                _fullTextSearch = value;
                OnPropertyChanged("FullTextSearch");
                UpdateFilter();
            }
        }

        public PflegeberichtBO CurrentPB
        {
            get
            {
                return _currentPB;
            }
            set
            {
                if (value == CurrentPB) return;
                _currentPB = value;
                OnPropertyChanged("CurrentPB");
            }
        }

        /// <summary>
        /// Builds a case-insensitive substring filter over ten text fields: EreignisName,
        /// AktionName, BesondName, MassnahmeName and MedikamentName plus their five remark fields
        /// on BO. A report passes if any non-empty field contains the lowered search text, so
        /// "sturz" matches an EreignisName of "Sturzgefahr". An empty or null search lets every
        /// report pass.
        /// </summary>
        private void UpdateFilter()
        {
            Predicate<PflegeberichtBO> fulltextcond;

            string fulltextsearch = FullTextSearch?.ToLower();

            if (String.IsNullOrEmpty(FullTextSearch))
            {
                fulltextcond = b =>
                {
                    return true;
                };
            }
            else
            {
                fulltextcond = b =>
                {
                    if (!String.IsNullOrEmpty(b.EreignisName) && b.EreignisName.ToLower().Contains(fulltextsearch)) return true;
                    if (!String.IsNullOrEmpty(b.BO.EreignisBemerkung) && b.BO.EreignisBemerkung.ToLower().Contains(fulltextsearch)) return true;
                    if (!String.IsNullOrEmpty(b.AktionName) && b.AktionName.ToLower().Contains(fulltextsearch)) return true;
                    if (!String.IsNullOrEmpty(b.BO.AktionBemerkung) && b.BO.AktionBemerkung.ToLower().Contains(fulltextsearch)) return true;
                    if (!String.IsNullOrEmpty(b.BesondName) && b.BesondName.ToLower().Contains(fulltextsearch)) return true;
                    if (!String.IsNullOrEmpty(b.BO.BesondBemerkung) && b.BO.BesondBemerkung.ToLower().Contains(fulltextsearch)) return true;
                    if (!String.IsNullOrEmpty(b.MassnahmeName) && b.MassnahmeName.ToLower().Contains(fulltextsearch)) return true;
                    if (!String.IsNullOrEmpty(b.BO.MassnahmenBemerkung) && b.BO.MassnahmenBemerkung.ToLower().Contains(fulltextsearch)) return true;
                    if (!String.IsNullOrEmpty(b.MedikamentName) && b.MedikamentName.ToLower().Contains(fulltextsearch)) return true;
                    if (!String.IsNullOrEmpty(b.BO.MedikamentBemerkung) && b.BO.MedikamentBemerkung.ToLower().Contains(fulltextsearch)) return true;
                    return false;
                };
            }

            // Filter and sort are both reassigned on every call: the sort key is EreignisDatum2
            // with Reverse enabled.
            FilteredPflegeberichtList.Filter = b =>
            {
                return fulltextcond(b);
            };

            FilteredPflegeberichtList.OrderBy = new Func<PflegeberichtBO, IComparable>(b =>
            {
                return b.BO.EreignisDatum2;
            });
            FilteredPflegeberichtList.Reverse = true;
        }

        /// <summary>
        /// Opens the edit page with CreateNew "1" and the resident id, leaving the selection
        /// unchanged.
        /// </summary>
        private void OnAddCommand()
        {
            NavigateToAsync("PFLEGEBERICHT_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
        }

        /// <summary>
        /// Sets CurrentPB to the opened report, which OnSaveState then persists, before navigating
        /// with only its GlobalID.
        /// </summary>
        private void OnOpenCommand(Guid id)
        {
            PflegeberichtBO item = PflegeberichtList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;

            CurrentPB = item;

            NavigateToAsync("PFLEGEBERICHT_EDIT", PrepareParams("PflegeberichtID", item.GlobalID));
        }

        /// <summary>
        /// Same lookup and selection as OnOpenCommand, but the edit page also receives EditMode
        /// "1".
        /// </summary>
        public void OnEditCommand(Guid id)
        {
            PflegeberichtBO item = PflegeberichtList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;

            CurrentPB = item;

            NavigateToAsync("PFLEGEBERICHT_EDIT", PrepareParams("PflegeberichtID", item.GlobalID, "EditMode", "1"));
        }

        /// <summary>
        /// Asks the view to choose a ReiterTypID, starting from the report's current one. A chosen
        /// value is written to the server; choosing none clears an existing value after a yes/no
        /// confirmation and does nothing if none was set. When Chosen is false nothing changes.
        /// </summary>
        private async void OnReiterCommand(Guid id)
        {
            PflegeberichtBO item = PflegeberichtList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;

            BrowseReiterTypArgs args = new BrowseReiterTypArgs(item.BO.ReiterTypID);

            await RequestViewAction(args);

            if (args.Chosen)
            {
                if (args.ReiterTypID.HasValue)
                {
                    Guid? serial_group = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                    // tmp_pb is the same instance as item, so the new ReiterTypID is already on
                    // the shown report before the write and stays there if the write fails; on
                    // success the server's copy is merged in.
                    PflegeberichtBO tmp_pb = item;
                    tmp_pb.BO.ReiterTypID = args.ReiterTypID;

                    var p_res = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegebericht(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, tmp_pb, null, serial_group);
                    if (p_res == null || p_res.HasError)
                    {
                        return;
                    }

                    item.BO.Merge(p_res.Payload.BO);
                }
                else
                {
                    if (!item.BO.ReiterTypID.HasValue) return;

                    var res = await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), "", MessageButton.YESNO);
                    if (res != MessageResult.YES) return;

                    // The same write path as above, with a serial group id obtained from the
                    // WebQueueProcessor for this report's GlobalID.
                    Guid? serial_group = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                    PflegeberichtBO tmp_pb = item;
                    tmp_pb.BO.ReiterTypID = null;

                    var p_res = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegebericht(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, tmp_pb, null, serial_group);
                    if (p_res == null || p_res.HasError)
                    {
                        return;
                    }

                    item.BO.Merge(p_res.Payload.BO);
                }
            }
        }

        /// <summary>
        /// Soft delete: after the view returns a remark, the report is marked inactive with the
        /// current user and time and written back. It leaves the local list only when the write
        /// succeeds, after which EnableDisable refreshes the flags; on failure the changed fields
        /// remain on the shown item.
        /// </summary>
        private async void OnDeleteCommand(Guid id)
        {
            PflegeberichtBO item = PflegeberichtList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;

            BrowseLoschBemerkungArgs args = new BrowseLoschBemerkungArgs(string.Empty);

            await RequestViewAction(args);

            if (args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTimeOffset.Now;
                // The deletion note joins the local time in the general "G" format, the user's
                // Kuerzel2 and the entered remark, separated by spaces.
                item.BO.LoschBemerkung = String.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

                Guid? serial_group = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                var res = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegebericht(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, null, serial_group);
                if (res == null || res.HasError)
                {
                    return;
                }

                PflegeberichtList.Remove(item);
                EnableDisable();
            }
        }

        /// <summary>
        /// Navigates to the entity a report refers to, passing the resident id. Nothing happens if
        /// ReferenceFrom does not convert to a ReferenceFromEnum value; the not-found message
        /// appears only when the reference id or source text is missing.
        /// </summary>
        private async void OnDetailCommand(Guid id)
        {
            PflegeberichtBO item = PflegeberichtList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;

            if (item.BO.ReferenceGuid.HasValue && !String.IsNullOrEmpty(item.BO.ReferenceFrom))
            {
                ReferenceFromEnum? reference_from = item.BO.ReferenceFrom.ToEnumFromStringValue<ReferenceFromEnum>();
                if (reference_from.HasValue)
                {
                    await NavigateToEntity(item.BO.ReferenceGuid.Value, reference_from.Value, _bewohnerid);
                }            
            }
            else
            {
                await ShowMessageBoxAsync(GetStringTranslation("NoLinkedItemFound", "No linked item found."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_NotFound", "Not found"), MessageButton.OK);

            }
        }

        /// <summary>
        /// Every command is disabled while an async load or refresh runs. Add, Reiter, Delete and
        /// Edit also need the access right for this ViewID (Insert, Reiterset, Update, Update
        /// respectively) and are off in emergency mode; Open and Detail need neither. GoBack is
        /// always disabled here.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = false;

            AddCommand.Enabled = !AsyncLoadingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            OpenCommand.Enabled = !AsyncLoadingInProgress && !AsyncRefreshingInProgress;
            ReiterCommand.Enabled = !AsyncLoadingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !DORRIVIKApplicationSource.Application.EmergencyMode;
            DeleteCommand.Enabled = !AsyncLoadingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
            EditCommand.Enabled = !AsyncLoadingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
            DetailCommand.Enabled = !AsyncLoadingInProgress && !AsyncRefreshingInProgress;

            // Per report, edit and delete are allowed only if it has no ReferenceGuid or one equal
            // to its own GlobalID; a report whose ReferenceGuid points elsewhere stays read-only
            // here, while ReiterEnabled follows the command alone.
            foreach (PflegeberichtBO i in PflegeberichtList)
            {
                i.EditEnabled = EditCommand.Enabled && (i.BO.ReferenceGuid == null || (i.BO.ReferenceGuid.HasValue && i.BO.ReferenceGuid.Value == i.GlobalID));
                i.ReiterEnabled = ReiterCommand.Enabled;
                i.DeleteEnabled = DeleteCommand.Enabled && (i.BO.ReferenceGuid == null || (i.BO.ReferenceGuid.HasValue && i.BO.ReferenceGuid.Value == i.GlobalID));
            }
        }
    }
}
