/*
 * Presents the SturzProtokollBO records of one BewohnerID, which is read from Parameters on load
 * and refresh. OnLoadDataAsync fills SturzProtokollList from CoreBackend; refreshes and local-list
 * notifications resync it in place through RefreshSturzProtokolls, while single-record
 * notifications merge into the matching entry. FilteredSturzProtokollList is a lazily created view
 * over the same collection, filtered and sorted by UpdateFilter whenever FullTextSearch changes.
 * Commands either navigate to STURZPROTOKOLL_EDIT with mode flags or write a changed record
 * through WriteSturzProtokoll, and OnEnableDisable derives command and per-row flags from access
 * rights and EmergencyMode. CURRENTSP holds the selected record and is saved and restored by
 * GlobalID.
 */
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;


namespace DORRIVIK.Shared.VL
{
    public class SturzProtokollVL : EDKMViewLogicBase
    {
        /// <summary>
        /// Set by int.TryParse in load and refresh, so it becomes 0 when the parameter does not
        /// parse; it feeds BewohnerID, every backend load and the parameters of a new record.
        /// </summary>
        public int _bewohnerid;
        /// <summary>
        /// FilteredSturzProtokollList wraps whichever instance is here when it is first read, so
        /// code that must stay in step with that view changes this collection rather than replacing
        /// it.
        /// </summary>
        public ObservableCollection<SturzProtokollBO> _sturzProtokollList = new ObservableCollection<SturzProtokollBO>();
        private CollectionView<SturzProtokollBO> _filteredSturzProtokollList;
        /// <summary>
        /// Guards the lazy creation in FilteredSturzProtokollList so that concurrent readers get
        /// one shared view.
        /// </summary>
        private object _filteredSturzProtokollList_lock = new object();
        [ViewLogicState]
        private string _fullTextSearch = string.Empty;

        /// <summary>
        /// Set by the open and edit commands before navigating, restored by OnLoadState and moved
        /// to the first entry by a refresh that drops it.
        /// </summary>
        public SturzProtokollBO _currentsp;

        public SturzProtokollVL()
        {
            
        }

        /// <summary>
        /// Besides naming the view, this key selects the access rights checked in OnEnableDisable.
        /// </summary>
        protected override string ViewID
        {
            get
            {
                return "STURZPROTOKOLL";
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
                return EnumDokumentKategorie.SturzProt;
            }
        }

        /// <summary>
        /// Only a change to the SturzProtokollBO list triggers a full re-fetch; other types are
        /// left to the base class.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
            if(t==typeof(SturzProtokollBO))
            {
                LongActionAsync(() => RefreshSturzProtokolls());
            }
        }

        /// <summary>
        /// Updates an entry only when a record with the same GlobalID is already listed; the ?.
        /// makes an unknown record a no-op, so new records are never added here.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
            if(BO==null)
            {
                return;
            }
            if(BO.GetType()==typeof(SturzProtokollBO) && BO != null)
            {
                SturzProtokollBO changed = BO as SturzProtokollBO;
                SturzProtokollList.FirstOrDefault(x => x.GlobalID == changed.GlobalID)?.BO.Merge(changed.BO);
            }
        }

        /// <summary>
        /// Parsing must come before the load because LoadSturzProtokollList reads _bewohnerid; a
        /// failed load returns null and leaves the cleared list empty.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            SturzProtokollList.Clear();
            foreach(SturzProtokollBO sp in (await LoadSturzProtokollList(_bewohnerid)) ?? new List<SturzProtokollBO>())
            {
                SturzProtokollList.Add(sp);
            }
        }

        /// <summary>
        /// Unlike loading, this does not clear the list, so existing entries and the selection
        /// survive a refresh.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            await RefreshSturzProtokolls();
        }

        /// <summary>
        /// The continuation runs on the UI scheduler because it changes the observable collection
        /// the view binds to. SyncList matches entries by GlobalID and merges a backend record only
        /// when its ModifiedOn is newer, so a locally newer edit is kept. The comparer sorts newest
        /// SturzProtokollDatum first: if item1 is dated a day after item2 it returns -1 and item1
        /// goes ahead.
        /// </summary>
        protected Task RefreshSturzProtokolls()
        {
            return LoadSturzProtokollList(_bewohnerid).ContinueWith(t =>
            {
                // Captured before syncing so that, if the selected record is no longer listed
                // afterwards, the selection moves to the first entry, or to null when the list is
                // empty.
                var tmpitem = CURRENTSP;
                // IsFaulted is tested first because reading Result on a faulted task would throw;
                // on failure the list stays as it was.
                if (t.IsFaulted || t.Result == null)
                    return;
                List<SturzProtokollBO> resultList = t.Result;
                SturzProtokollList.SyncList(resultList, x => x.GlobalID, (target, source) =>
                {
                    if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                        target.BO.Merge(source.BO);
                }, ((item1, item2) => item1.BO.SturzProtokollDatum > item2.BO.SturzProtokollDatum ? -1 : item1.BO.SturzProtokollDatum < item2.BO.SturzProtokollDatum ? 1 : 0));
                if (tmpitem != null && SturzProtokollList.FirstOrDefault(x => x == tmpitem) == null)
                    CURRENTSP = SturzProtokollList.FirstOrDefault();
            }, EDKMApplicationSource.Application.UITaskScheduler);
        }

        /// <summary>
        /// Returns null for a missing or failed response, so callers can tell a failure from an
        /// empty list; on success the list is sorted newest SturzProtokollDatum first.
        /// </summary>
        public async Task<List<SturzProtokollBO>> LoadSturzProtokollList(int bewohnerid)
        {
            ServiceResponse<List<SturzProtokollBO>> response = await EDKMApplicationSource.Application.CoreBackend.GetSturzProtokollList(
                EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, bewohnerid, true);
            if (response == null || response.HasError)
            {
                return null;
            }
            return new List<SturzProtokollBO>(response.Payload.OrderByDescending(x => x.BO.SturzProtokollDatum));
        }

        /// <summary>
        /// Only the GlobalID is stored, because the objects are rebuilt by the next load and must
        /// be found again by key.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
            if (CURRENTSP != null)
                storage.Set("CurrentItem", CURRENTSP.GlobalID);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
            // Finds the record only if SturzProtokollList already holds it; otherwise CURRENTSP
            // becomes null.
            CURRENTSP = SturzProtokollList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));
        }

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            // Default value so that Parameters["BewohnerID"] exists even when the caller passes
            // none; it then parses to 0.
            Parameters.Add("BewohnerID", "0");
            
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            // Each key is the nameof of its property, which is what the getters below search for,
            // so a rename keeps both in step.
            Commands.Add(new PageCommand(nameof(AddCommand), OnAddCommand));
            Commands.Add(new PageCommand<Guid>(nameof(OpenCommand), OnOpenCommand));
            Commands.Add(new PageCommand<Guid>(nameof(EditCommand), OnEditCommand));
            Commands.Add(new PageCommand<Guid>(nameof(EditArztCommand), OnEditArztCommand));
            Commands.Add(new PageCommand<Guid>(nameof(ReiterCommand), OnReiterCommand));
            Commands.Add(new PageCommand<Guid>(nameof(DeleteCommand), OnDeleteCommand));
        }

        /// <summary>
        /// Looks the command up on every read; the cast turns an unregistered key into null rather
        /// than an exception.
        /// </summary>
        public PageCommand AddCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == nameof(AddCommand));
            }
        }

        public PageCommand<Guid> OpenCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == nameof(OpenCommand));
            }
        }

        public PageCommand<Guid> EditCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == nameof(EditCommand));
            }
        }

        public PageCommand<Guid> EditArztCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == nameof(EditArztCommand));
            }
        }

        public PageCommand<Guid> ReiterCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == nameof(ReiterCommand));
            }
        }

        public PageCommand<Guid> DeleteCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == nameof(DeleteCommand));
            }
        }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            // Registered here, but nothing else in this class reads or sets it.
            FeatureStates.Add(new FeatureState(nameof(ImportNewMediaFS)));
        }

        public FeatureState ImportNewMediaFS
        {
            get
            {
                return FeatureStates.FirstOrDefault(x => x.FeatureName == nameof(ImportNewMediaFS));
            }
        }

        public ObservableCollection<SturzProtokollBO> SturzProtokollList
        {
            get
            {
                return _sturzProtokollList;
            }
            protected set
            {
                // Assigning the same instance raises no change notification.
                if (value == _sturzProtokollList)
                {
                    return;
                }
                _sturzProtokollList = value;
                OnPropertyChanged(nameof(SturzProtokollList));
            }
        }

        public CollectionView<SturzProtokollBO> FilteredSturzProtokollList
        {
            get
            {
                // Created on first read over the current SturzProtokollList and then reused for
                // the life of the object.
                lock (_filteredSturzProtokollList_lock)
                {
                    if (_filteredSturzProtokollList == null)
                    {
                        _filteredSturzProtokollList = new CollectionView<SturzProtokollBO>(SturzProtokollList);
                    }
                    return _filteredSturzProtokollList;
                }
            }
        }

        public String FullTextSearch
        {
            get
            {
                return _fullTextSearch;
            }
            set
            {
                // An equal value skips rebuilding the filter; while Status is Loading the new
                // value is dropped, not deferred.
                if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
                {
                    return;
                }
                _fullTextSearch = value;
                OnPropertyChanged(nameof(FullTextSearch));

                UpdateFilter();
            }
        }

        public SturzProtokollBO CURRENTSP
        {
            get
            {
                return _currentsp;
            }
            set
            {
                if (value == _currentsp)
                {
                    return;
                }
                _currentsp = value;
                OnPropertyChanged(nameof(CURRENTSP));
            }
        }

        /// <summary>
        /// An empty search matches every record; otherwise a record matches when any of
        /// SturzOrtName, SturzOrtBemerkung, SturzArtName or SturzArtBemerkung contains the lowered
        /// text. For example, a search of "ABC" becomes "abc" and matches a SturzArtBemerkung of
        /// "xAbcx".
        /// </summary>
        void UpdateFilter()
        {
            Predicate<SturzProtokollBO> fulltextcond;

            // Lowered once here rather than for each record the filter checks.
            var fulltextsearch = FullTextSearch?.ToLower();

            if (String.IsNullOrEmpty(FullTextSearch))
            {
                fulltextcond = (b => true);
            }
            else
            {
                fulltextcond = (b => 
                {
                    if (!String.IsNullOrEmpty(b.SturzOrtName) && b.SturzOrtName.ToLower().Contains(fulltextsearch))
                        return true;
                    if (!String.IsNullOrEmpty(b.BO.SturzOrtBemerkung) && b.BO.SturzOrtBemerkung.ToLower().Contains(fulltextsearch))
                        return true;
                    if (!String.IsNullOrEmpty(b.SturzArtName) && b.SturzArtName.ToLower().Contains(fulltextsearch))
                        return true;
                    if (!String.IsNullOrEmpty(b.BO.SturzArtBemerkung) && b.BO.SturzArtBemerkung.ToLower().Contains(fulltextsearch))
                        return true;
                    return false;
                });
            }

            // The wrapper only forwards to fulltextcond, so the view always receives a fresh
            // delegate.
            FilteredSturzProtokollList.Filter = (b => 
            {
                return fulltextcond(b);
            });

            // Sorting by SturzProtokollDatum and then reversing gives newest first, the same order
            // used by loading and refreshing.
            FilteredSturzProtokollList.OrderBy = (b => b.SturzProtokollDatum);
            FilteredSturzProtokollList.Reverse = true;
        }

        /// <summary>
        /// A new record has no GlobalID yet, so the edit page gets the owning BewohnerID and the
        /// CreateNew flag instead.
        /// </summary>
        public void OnAddCommand()
        {
            this.NavigateToAsync("STURZPROTOKOLL_EDIT", PrepareParams(new object[] { "BewohnerID", _bewohnerid, "CreateNew", "1" }));
        }

        /// <summary>
        /// An unknown GlobalID does nothing; CURRENTSP is set before navigating so OnSaveState can
        /// keep the selection.
        /// </summary>
        private void OnOpenCommand(Guid id)
        {
            SturzProtokollBO item = SturzProtokollList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
            {
                return;
            }
            CURRENTSP = item;
            this.NavigateToAsync("STURZPROTOKOLL_EDIT", PrepareParams(new object[] { "SturzProtokollID", item.GlobalID }));
        }

        /// <summary>
        /// Same as opening, plus the EditMode flag for the edit page.
        /// </summary>
        public void OnEditCommand(Guid id)
        {
            SturzProtokollBO item = SturzProtokollList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
            {
                return;
            }
            CURRENTSP = item;
            this.NavigateToAsync("STURZPROTOKOLL_EDIT", PrepareParams(new object[] { "SturzProtokollID", item.GlobalID, "EditMode", "1" }));
        }

        /// <summary>
        /// Same as editing, but with the EditArztMode flag.
        /// </summary>
        public void OnEditArztCommand(Guid id)
        {
            SturzProtokollBO item = SturzProtokollList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
            {
                return;
            }
            CURRENTSP = item;
            this.NavigateToAsync("STURZPROTOKOLL_EDIT", PrepareParams(new object[] { "SturzProtokollID", item.GlobalID,"EditArztMode", "1" }));
        }

        /// <summary>
        /// Asks the view for a ReiterTypID. A chosen value is written to the backend; a choice
        /// without a value clears the current one after confirmation.
        /// </summary>
        private async void OnReiterCommand(Guid id)
        {
            SturzProtokollBO item = SturzProtokollList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
            {
                return;
            }

            BrowseReiterTypArgs args = new BrowseReiterTypArgs(item.BO.ReiterTypID);
            await RequestViewAction(args);
            if (args.Chosen)
            {
                if (args.ReiterTypID.HasValue)
                {
                    // Looked up from the record's GlobalID and passed with the write below.
                    Guid? serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                    item.BO.ReiterTypID = args.ReiterTypID;
                    ServiceResponse<SturzProtokollBO> response = await EDKMApplicationSource.Application.CoreBackend.WriteSturzProtokoll(
                        EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item, serialgroupid);
                    if (response == null || response.HasError)
                    {
                        return;
                    }
                    // Copies the backend's returned record into the listed entry so fields set by
                    // the backend show up locally.
                    item.BO.Merge(response.Payload.BO);
                }
                else
                {
                    // With nothing to clear, the method returns without asking and without calling
                    // EnableDisable.
                    if (item.BO.ReiterTypID == null)
                    {
                        return;
                    }
                    // The English text is the fallback when no translation exists for the key.
                    if (await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"),
                        string.Empty, MessageButton.OKCancel) != MessageResult.OK)
                    {
                        return;
                    }
                    Guid? serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                    item.BO.ReiterTypID = null;
                    ServiceResponse<SturzProtokollBO> response = await EDKMApplicationSource.Application.CoreBackend.WriteSturzProtokoll(
                        EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item, serialgroupid);
                    if (response == null || response.HasError)
                    {
                        return;
                    }
                    item.BO.Merge(response.Payload.BO);
                }
            }
            // Also reached when the dialog was not confirmed, since only the chosen branch can
            // return early.
            EnableDisable();
        }

        /// <summary>
        /// Deletes by marking the record inactive and writing it back, stamping the current user
        /// and time. LoschBemerkung is built as the local time in the general "G" format, then the
        /// user's Kuerzel2, then the entered remark, separated by spaces. The entry leaves the list
        /// only after the backend accepts the write.
        /// </summary>
        private async void OnDeleteCommand(Guid id)
        {
            SturzProtokollBO item = SturzProtokollList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
            {
                return;
            }

            // The remark dialog starts with an empty remark.
            BrowseLoschBemerkungArgs args = new BrowseLoschBemerkungArgs(String.Empty);
            await RequestViewAction(args);
            if (args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                item.BO.LoschBemerkung = $"{DateTimeOffset.Now.LocalDateTime:G} {EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2} {args.Bemerkung}";
                Guid? serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                ServiceResponse<SturzProtokollBO> response = await EDKMApplicationSource.Application.CoreBackend.WriteSturzProtokoll(
                    EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item, serialgroupid);
                if (response == null || response.HasError)
                {
                    return;
                }
                SturzProtokollList.Remove(item);
                EnableDisable();
            }
        }

        /// <summary>
        /// GoBackCommand is always disabled and OpenCommand always enabled; every other command
        /// needs its access right from ViewID and is off in EmergencyMode.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();
            GoBackCommand.Enabled = false;
            AddCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
            OpenCommand.Enabled = true;
            EditCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
            EditArztCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
            ReiterCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !EDKMApplicationSource.Application.EmergencyMode;
            DeleteCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;

            // Copies the command states onto each row so row-level buttons follow the same rules;
            // ArztEditEnabled follows EditCommand.
            foreach(SturzProtokollBO sp in SturzProtokollList)
            {
                sp.EditEnabled = EditCommand.Enabled;
                sp.ReiterEnabled = ReiterCommand.Enabled;
                sp.DeleteEnabled = DeleteCommand.Enabled;
                sp.ArztEditEnabled = EditCommand.Enabled;
            }
        }
    }
}
