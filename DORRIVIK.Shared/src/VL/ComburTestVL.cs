/*
 * Drives a view that lists Combur tests for the BewohnerID taken from the view parameters. It
 * loads them from the backend sorted newest ComburTestDatum first and holds them in an observable
 * list. Reloads and local change notifications merge newer data into existing items rather than
 * replacing them, so bound items and the CurrentCT selection can survive a refresh. A lazily
 * created filtered view over the same list applies a full-text search across FachPersonName,
 * MitarbeiterName and Bemerkung. Commands open the edit view, change the Reiter type or
 * soft-delete an item through the backend, and OnEnableDisable sets command and per-item flags
 * from access rights and emergency mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DORRIVIK.Shared.Utils;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Shared.VL
{
    #region Demo Stuff

    /// <summary>
    /// Design-time variant that switches the application into design mode and seeds ComburTestList
    /// with three sample entries from its constructor, without loading anything from the backend.
    /// </summary>
    public class ComburTestDemoVL : ComburTestVL
    {
        public ComburTestDemoVL()
        {


            EDKMApplicationSource.IsDesignMode = true;


            ComburTestBO ct;
            // This one PflegeberichtDefBO instance is passed to all three ComburTestBO objects
            // below, so they share it.
            PflegeberichtDefBO p = new PflegeberichtDefBO() { EreignisBemerkung = "ComburTest PB bemerkung" };         
            // Only this first sample sets Lc, Nitrit and the measurement IDs; the other two set
            // just the audit fields, the test date and Bemerkung.
            ComburTestDefBO d = new ComburTestDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                IsActive = true,
                ComburTestDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                Lc = "lc",
                Nitrit = "nitrit",
                PHID = 1,
                EiweissID = 1,
                GlucoseID = 1,
                KetonID = 1,
                UrobilinogenID = 1,
                BilirubinID = 1,
                BlutID = 1,
                HaemoglobinID = 1,
                Bemerkung = "Bemerkung"
            };
          
            // ct is reused for each sample, which is fine because each new object is added to the
            // list before the variable is reassigned.
            ct = new ComburTestBO(d, p);
            this.ComburTestList.Add(ct);

            ComburTestDefBO d1 = new ComburTestDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                IsActive = true,             
                ComburTestDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                Bemerkung = "Bemerkung"
            };
            ct = new ComburTestBO(d1, p);
            this.ComburTestList.Add(ct);

            ComburTestDefBO d2 = new ComburTestDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                IsActive = true,
                ComburTestDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                Bemerkung = "Bemerkung"
            };
            ct = new ComburTestBO(d2, p);
            this.ComburTestList.Add(ct);


          
         
        }
    }

    #endregion

    /// <summary>
    /// View logic for the COMBURTEST view; its state lives in ComburTestList, CurrentCT and the
    /// search text, and it is driven by the base class hooks overridden below.
    /// </summary>
    public class ComburTestVL : EDKMViewLogicBase
    {
        #region private members
        /// <summary>
        /// Filled from the BewohnerID parameter on load and refresh; int.TryParse writes 0 here
        /// when the parameter is not a valid integer, so a bad value becomes 0 rather than keeping
        /// the old id.
        /// </summary>
        public int _bewohnerid;

        #endregion
              
        #region ViewLogic-Members

        protected override string ViewID { get { return "COMBURTEST"; } }

        /// <summary>
        /// Returns the parsed id, which is 0 until the first load has parsed the parameter.
        /// </summary>
        protected override int? BewohnerID { get { return _bewohnerid; } }

        protected override EnumDokumentKategorie? ExtDokumenteKategorie { get { return EnumDokumentKategorie.Combur; } }

        /// <summary>
        /// Reloads only when the changed list type is ComburTestBO; changes to lists of other types
        /// are handled by the base class alone.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(ComburTestBO))
            {
                LongActionAsync(RefreshComburTests);               
            }           
        }

        /// <summary>
        /// Merges one changed ComburTestBO into the list item with the same GlobalID, so the
        /// existing object and its bindings stay in place; an unknown GlobalID is ignored, not
        /// added.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null)
                return;

            if (BO.GetType() == typeof(ComburTestBO) && BO != null)
            {
                var changed = BO as ComburTestBO;
                var item = this.ComburTestList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                if (item != null)
                    item.BO.Merge(changed.BO);
                return;
            }
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            // Cleared before the await, so the list is empty while loading and stays empty if the
            // load returns null.
            ComburTestList.Clear();
            var list = await LoadComburTestList(_bewohnerid);
            if (list != null)
                foreach (var item in list)
                    ComburTestList.Add(item);          
        }

        /// <summary>
        /// Unlike the initial load, refresh syncs into the existing list instead of clearing it, so
        /// items and the selection are kept where possible.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            await RefreshComburTests();

        }

        /// <summary>
        /// The continuation runs on the UI task scheduler, so ComburTestList is changed on the UI
        /// thread; callers await the continuation, not just the backend call.
        /// </summary>
        protected Task RefreshComburTests()
        {
            return this.LoadComburTestList(_bewohnerid).ContinueWith(t =>
            {
                // The selection is captured before the sync so it can be checked against the
                // updated list afterwards.
                var tmpitem = CurrentCT;

                // IsFaulted is tested first because reading Result of a faulted task would throw;
                // a failed or null load leaves the list unchanged.
                if (t.IsFaulted || t.Result == null)
                return;

                var newlist = t.Result;
                // Items are matched by GlobalID; the merge callback copies data only from a newer
                // ModifiedOn, and the comparer below supplies the sort order.
                ComburTestList.SyncList(newlist, x => x.GlobalID, (target, source) =>
                {
                    // Only merge if source is newer than target.
                    if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                        target.BO.Merge(source.BO);
                },
                (item1, item2) =>
                {
                    // A later ComburTestDatum returns -1 and sorts ahead, so the list runs newest
                    // first; equal dates give 0.
                    if (item1.BO.ComburTestDatum > item2.BO.ComburTestDatum)
                        return -1;
                    else if (item1.BO.ComburTestDatum < item2.BO.ComburTestDatum)
                        return 1;
                    else
                        return 0;
                }

                    );

                // If the old selection is no longer in the list by reference, selection moves to
                // the first (newest) item, or to null when the list is empty; a null selection
                // stays null.
                if (tmpitem != null && ComburTestList.FirstOrDefault(x => object.ReferenceEquals(x, tmpitem)) == null)
                CurrentCT = ComburTestList.FirstOrDefault();

            }, EDKMApplicationSource.Application.UITaskScheduler);
        }

        /// <summary>
        /// Returns null on a null or error response, which callers treat as leaving the list alone;
        /// otherwise it returns a new list ordered newest ComburTestDatum first.
        /// </summary>
        public async Task<List<ComburTestBO>> LoadComburTestList(int bewohnerid)
        {
            var response = await EDKMApplicationSource.Application.CoreBackend.GetComburTestList(
                               EDKMApplicationSource.Application.CurrentAccount,
                               EDKMApplicationSource.Application.CurrentMandant,
                               bewohnerid,true);

            if (response == null || response.HasError)
                return null;

            return new List<ComburTestBO>(response.Payload.OrderByDescending(x => x.BO.ComburTestDatum));
        }

        #endregion


        #region State and Parameters

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            // Only the GlobalID of the selection is stored, so OnLoadState can look it up again.
            if (CurrentCT != null) storage.Set("CurrentItem", CurrentCT.GlobalID);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            // Resolves the stored GlobalID against the items currently in ComburTestList; if none
            // matches, CurrentCT becomes null.
            CurrentCT = ComburTestList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));
        }

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Default value "0", which parses to BewohnerID 0 when the caller supplies nothing
            // else.
            Parameters.Add("BewohnerID", "0");
        }

        #endregion

        #region Commands

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // These keys must match the lookups in the command properties below; a mismatched key
            // makes that property return null.
            Commands.Add(new PageCommand("AddCommand", OnAddCommand));
            Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
            Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
            Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
            Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
        }

        public PageCommand AddCommand {  get { return Commands.FirstOrDefault(x => x.Key == "AddCommand") as PageCommand; } }
        public PageCommand<Guid> OpenCommand { get { return Commands.FirstOrDefault(x => x.Key == "OpenCommand") as PageCommand<Guid> ; } }
        public PageCommand<Guid> EditCommand { get { return Commands.FirstOrDefault(x => x.Key == "EditCommand") as PageCommand<Guid>; } }
        public PageCommand<Guid> ReiterCommand { get { return Commands.FirstOrDefault(x => x.Key == "ReiterCommand") as PageCommand<Guid>; } }
        public PageCommand<Guid> DeleteCommand { get { return Commands.FirstOrDefault(x => x.Key == "DeleteCommand") as PageCommand<Guid>; } }

        #endregion

        #region Feature States

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            // The name must match the lookup in ImportNewMediaFS below.
            FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
        }

        public FeatureState ImportNewMediaFS {  get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS"); } }

        #endregion

        #region Actual Data


        public ObservableCollection<ComburTestBO> ComburTestList
        {
            get { return _ComburTestList; }
            // Raises the change notification only when a different reference is assigned.
            protected set
            {
                if (value == ComburTestList)
                    return;

                _ComburTestList = value;
                OnPropertyChanged("ComburTestList");
            }
        }

        /// <summary>
        /// Created lazily on first access over ComburTestList, under a lock so that concurrent
        /// first reads build only one view.
        /// </summary>
        public CollectionView<ComburTestBO> FilteredComburTestList
        {
            get
            {
                lock (_filteredComburTestList_lock)
                {
                    if (_filteredComburTestList == null)
                        _filteredComburTestList = new CollectionView<ComburTestBO>(ComburTestList);

                    return _filteredComburTestList;
                }
            }
        }

        private CollectionView<ComburTestBO> _filteredComburTestList;
        private object _filteredComburTestList_lock = new object();
        public ObservableCollection<ComburTestBO> _ComburTestList = new ObservableCollection<ComburTestBO>();
        
        #endregion

        #region ViewLogic-Functions

        [ViewLogicState]
        string _fullTextSearch = string.Empty;
        public string FullTextSearch
        {
            get { return _fullTextSearch; }
            set
            {
                // Input is ignored while Status is Loading, and assigning an unchanged value skips
                // the refilter.
                if (string.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
                    return;

                _fullTextSearch = value;
                OnPropertyChanged("FullTextSearch");
                UpdateFilter();
            }
        }

        public ComburTestBO _currentCT;
        public ComburTestBO CurrentCT
        {
            get { return _currentCT; }
            set
            {
                if (value == CurrentCT)
                    return;

                _currentCT = value;
                OnPropertyChanged("CurrentCT");
            }
        }
       
        /// <summary>
        /// Rebuilds the predicate and ordering of the filtered view from the current
        /// FullTextSearch.
        /// </summary>
        private void UpdateFilter()
        {
            Predicate<ComburTestBO> fulltextcond;

            // The search text is lowercased once here and each field is lowercased before
            // Contains, so matching is a case-insensitive substring test; for example "blut"
            // matches a Bemerkung of "Kein Blut".
            var fulltextsearch = FullTextSearch?.ToLower();
            if (string.IsNullOrEmpty(FullTextSearch))
            {
                // A null or empty search accepts every item.
                fulltextcond = (ComburTestBO b) => true;
            }
            else
            {
                fulltextcond = (ComburTestBO b) =>
                {                 
                    // Null or empty fields are skipped before ToLower to avoid a null reference;
                    // the first matching field returns true.
                    if (!string.IsNullOrEmpty(b.FachPersonName) && b.FachPersonName.ToLower().Contains(fulltextsearch))
                        return true;
                    if (!string.IsNullOrEmpty(b.MitarbeiterName) && b.MitarbeiterName.ToLower().Contains(fulltextsearch))
                        return true;
                    if (!string.IsNullOrEmpty(b.BO.Bemerkung) && b.BO.Bemerkung.ToLower().Contains(fulltextsearch))
                        return true;

                    return false;

                };
            }

            FilteredComburTestList.Filter = delegate (ComburTestBO b) { return fulltextcond(b); };
            // The ordering key is ComburTestDatum, with Reverse set to true.
            FilteredComburTestList.OrderBy = delegate (ComburTestBO b) { return b.ComburTestDatum; };
            FilteredComburTestList.Reverse = true;
        }

        public void OnAddCommand()
        {           
            // Sends the BewohnerID and CreateNew = "1" to COMBURTEST_EDIT; no item id is passed.
            NavigateToAsync("COMBURTEST_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
        }

        /// <summary>
        /// Open and Edit differ only in the EditMode = "1" parameter; both set CurrentCT first, so
        /// the selection is saved with the view state.
        /// </summary>
        void OnOpenCommand(Guid id)
        {
            var item = ComburTestList.FirstOrDefault(x => x.GlobalID == id);

            if (item == null)
                return;

            CurrentCT = item;
            NavigateToAsync("COMBURTEST_EDIT", PrepareParams("ComburTestID", item.GlobalID));
        }

        public void OnEditCommand(Guid id)
        {
            var item = ComburTestList.FirstOrDefault(x => x.GlobalID == id);

            if (item == null)
                return;

            CurrentCT = item;
            NavigateToAsync("COMBURTEST_EDIT", PrepareParams("ComburTestID", item.GlobalID, "EditMode", "1"));
        }
              
        /// <summary>
        /// Asks the view for a Reiter type, starting from the current one; a chosen type is
        /// written, while a chosen null clears the type after a Yes confirmation, and only when one
        /// is set.
        /// </summary>
        async void OnReiterCommand(Guid id)
        {
            var item = ComburTestList.FirstOrDefault(x => x.GlobalID == id);

            if (item == null)
                return;

            var args = new BrowseReiterTypArgs(item.BO.ReiterTypID);
            await RequestViewAction(args);

            if (args.Chosen)
            {
                if (args.ReiterTypID != null)
                {
                    var serialGroupId = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                    // The type is set on the local item before the write because WriteComburTest
                    // sends the item itself; on success the server's BO is merged back.
                    item.BO.ReiterTypID = args.ReiterTypID;

                    var response = await EDKMApplicationSource.Application.CoreBackend.WriteComburTest(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item, serialGroupId);
                    if (response == null || response.HasError)
                        return;
                    item.BO.Merge(response.Payload.BO);
                }
                else
                {
                    // Nothing to clear, so the method returns without a dialog, a write or the
                    // EnableDisable call.
                    if (item.BO.ReiterTypID == null)
                        return;

                    var result = await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), string.Empty, MessageButton.YesNo);
                    if (result != MessageResult.Yes)
                        return;

                    var serialGroupId = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                    item.BO.ReiterTypID = null;

                    var response = await EDKMApplicationSource.Application.CoreBackend.WriteComburTest(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item, serialGroupId);
                    if (response == null || response.HasError)
                        return;
                    item.BO.Merge(response.Payload.BO);
                }
            }
            // Reached after a cancelled dialog or a successful write; error responses return
            // before this call.
            EnableDisable();
        }

        /// <summary>
        /// Deletion is soft: the item is marked inactive with audit fields and a LoschBemerkung,
        /// written to the backend, and removed from the list only if the write succeeds.
        /// </summary>
        async void OnDeleteCommand(Guid id)
        {
            var item = ComburTestList.FirstOrDefault(x => x.GlobalID == id);

            if (item == null)
                return;

            var args = new BrowseLoschBemerkungArgs(string.Empty);
            await RequestViewAction(args);

            if (args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTimeOffset.Now;
                // Local time in "G" format, then the user's Kuerzel2, then the entered text,
                // separated by spaces.
                item.BO.LoschBemerkung = $"{DateTimeOffset.Now.LocalDateTime:G} {EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2} {args.Bemerkung}";


                var serialGroupId = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                var response = await EDKMApplicationSource.Application.CoreBackend.WriteComburTest(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item, serialGroupId);
                if (response == null || response.HasError)
                    return;

                ComburTestList.Remove(item);
                EnableDisable();
            }
        }

        /// <summary>
        /// Flags come from the user's access right for ViewID; every command except Open is
        /// disabled in emergency mode, and Delete uses the Update right.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = false;

            AddCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
            OpenCommand.Enabled = true;
            EditCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
            ReiterCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !EDKMApplicationSource.Application.EmergencyMode;
            DeleteCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;


            // Copies the flags onto each item so the per-row actions match; items added later get
            // them only on the next EnableDisable.
            foreach (var tmpitem in ComburTestList)
            {
                tmpitem.EditEnabled = this.EditCommand.Enabled;
                tmpitem.ReiterEnabled = this.ReiterCommand.Enabled;
                tmpitem.DeleteEnabled = this.DeleteCommand.Enabled;
            }
        }
        #endregion

    }
}
