/*
 * Loads the Zusatzblatt records for the BewohnerID parameter from the core backend and keeps them
 * in ZusatzblattList, newest CreatedOn first, with FilteredZusatzblattList offering a remark-text
 * search over the same collection. OnLoadDataAsync clears and refills the list, while
 * OnRefreshDataAsync and local list-change notices go through RefreshZusatzblatts, which syncs the
 * list in place on the UI task scheduler. Changes to single records are merged into the matching
 * item by GlobalID. The Reiter and delete commands change the item locally and then write it
 * through WriteZusatzblatt, using a serial group ID from WebQueueProcessor. The selected item's
 * GlobalID is saved and restored with the view state, and OnEnableDisable derives command and
 * per-row flags from the user's access rights.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    public class ZusatzblattVL : EDKMViewLogicBase
    {

        /// <summary>
        /// Filled from Parameters["BewohnerID"] on load and refresh; Int32.TryParse leaves 0 when
        /// the text is not a number, so loading then asks for ID 0.
        /// </summary>
        public int _bewohnerid = 0;

        #region Properties

        public ObservableCollection<ZusatzblattBO> _zusatzblattList = new ObservableCollection<ZusatzblattBO>();
        private CollectionView<ZusatzblattBO> _filteredZusatzblattList;
        private object _filteredZusatzblattList_lock = new object();
        [ViewLogicState()]
        private string _fullTextSearch = string.Empty;
        public ZusatzblattBO _currentZUSATZBLATT = null;
        protected override string ViewID
        {
            get { return "ZUSATZBLATT"; }
        }

        protected override int? BewohnerID
        {
            get
            {
                return _bewohnerid;
            }
        }

        /// <summary>
        /// A change to the whole local ZusatzblattBO list triggers a background resync, not a full
        /// reload, so existing item instances and the selection are kept where possible.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(ZusatzblattBO))
            {
                this.LongActionAsync(RefreshZusatzblatts);
            }
        }
        /// <summary>
        /// Only items already in ZusatzblattList are updated, matched by GlobalID; a changed record
        /// that is not listed is ignored and not added.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null)
                return;

            if (BO.GetType() == typeof(ZusatzblattBO))
            {
                if (BO != null)
                {
                    var changed = BO as ZusatzblattBO;
                    var target = ZusatzblattList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                    if (target != null)
                        target.BO.Merge(changed.BO);

                }
            }
        }

        /// <summary>
        /// Clears before loading, so if LoadZusatzblattList returns null the list stays empty
        /// rather than showing stale rows.
        /// </summary>
        protected async override Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);


            ZusatzblattList.Clear();

            List<ZusatzblattBO> zusatzblattlist = await LoadZusatzblattList(_bewohnerid);
            if (zusatzblattlist == null)
                return;

            // Items arrive already sorted newest first from LoadZusatzblattList, so adding them in
            // order keeps that order.
            foreach (ZusatzblattBO item in zusatzblattlist)
                ZusatzblattList.Add(item);


        }

        /// <summary>
        /// Unlike OnLoadDataAsync this does not clear the list; RefreshZusatzblatts merges the new
        /// data into it.
        /// </summary>
        protected async override Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            await RefreshZusatzblatts();


        }

        /// <summary>
        /// The continuation runs on the UI task scheduler because it changes the observable
        /// collection and the selection. A faulted load or a null result leaves the list untouched.
        /// IsFaulted is checked before Result, because reading Result of a faulted task would
        /// throw.
        /// </summary>
        protected Task RefreshZusatzblatts()
        {
            return LoadZusatzblattList(_bewohnerid).ContinueWith(
                (t) =>
                {
                    // Captured before the sync so the old selection can be checked once items have
                    // been removed.
                    ZusatzblattBO currI = CurrentZUSATZBLATT;
                    if (t.IsFaulted || t.Result == null)
                        return;

                    List<ZusatzblattBO> synclist = t.Result;

                    ZusatzblattList.SyncList(
                        synclist,
                        (x) => x.GlobalID,
                        (target, source) =>
                        {
                            // Only a strictly newer server copy overwrites the local one. For
                            // example, local 10:00 and server 10:05 merges, but equal times keep
                            // the local values.
                            if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                                target.BO.Merge(source.BO);
                        },
                        (item1, item2) =>
                        {
                            // Comparer for newest first: a later CreatedOn sorts before an
                            // earlier one, and equal dates return 0.
                            return (item1.BO.CreatedOn > item2.BO.CreatedOn) ? -1 : (item1.BO.CreatedOn < item2.BO.CreatedOn) ? 1 : 0;
                        });

                    // When nothing was selected, the selection stays null. When the selected
                    // object is no longer in the list (compared by reference), the first item is
                    // selected, or null if the list is now empty.
                    if (currI != null)
                    {
                        if (ZusatzblattList.FirstOrDefault(x => x == currI) == null)
                            this.CurrentZUSATZBLATT = ZusatzblattList.FirstOrDefault();
                    }
                },
                EDKMApplicationSource.Application.UITaskScheduler);

        }



        /// <summary>
        /// Returns null on a null or error response. Otherwise it returns a new list built from the
        /// payload.
        /// </summary>
        public async Task<List<ZusatzblattBO>> LoadZusatzblattList(int bewohnerid)
        {

            ServiceResponse<List<ZusatzblattBO>> responseZusatzblatt = await EDKMApplicationSource.Application.CoreBackend.GetZusatzblattList(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, bewohnerid, true);
            // Null signals failure to callers; both OnLoadDataAsync and RefreshZusatzblatts must
            // handle it.
            if (responseZusatzblatt == null || responseZusatzblatt.HasError)
                return null;

            // Sorted newest first to match the comparer used by RefreshZusatzblatts.
            return new List<ZusatzblattBO>(responseZusatzblatt.Payload.OrderByDescending(x => x.BO.CreatedOn));
        }




        /// <summary>
        /// Stores only the GlobalID, not the object. Nothing is written when no item is selected.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            if (CurrentZUSATZBLATT != null)
                storage.Set("CurrentItem", CurrentZUSATZBLATT.GlobalID);
        }

        /// <summary>
        /// Finds the item only if ZusatzblattList already holds a record with the saved GlobalID;
        /// otherwise the selection becomes null.
        /// </summary>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            this.CurrentZUSATZBLATT = ZusatzblattList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));
        }

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Gives BewohnerID a default of "0", so the lookups in OnLoadDataAsync and
            // OnRefreshDataAsync find a value even when the caller did not pass one.
            Parameters.Add("BewohnerID", "0");
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // The string keys here must match those used by the command properties below, which
            // look commands up by key and cast them with "as". A mismatch in key or generic type
            // makes those properties return null.
            this.Commands.Add(new PageCommand("AddCommand", OnAddCommand));
            this.Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
            this.Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
            this.Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
            this.Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
        }

        public PageCommand AddCommand { get { return Commands.FirstOrDefault(x => x.Key == "AddCommand") as PageCommand; } }
        public PageCommand<Guid> OpenCommand { get { return Commands.FirstOrDefault(x => x.Key == "OpenCommand") as PageCommand<Guid>; } }
        public PageCommand<Guid> EditCommand { get { return Commands.FirstOrDefault(x => x.Key == "EditCommand") as PageCommand<Guid>; } }
        public PageCommand<Guid> ReiterCommand { get { return Commands.FirstOrDefault(x => x.Key == "ReiterCommand") as PageCommand<Guid>; } }
        public PageCommand<Guid> DeleteCommand { get { return Commands.FirstOrDefault(x => x.Key == "DeleteCommand") as PageCommand<Guid>; } }

        public ObservableCollection<ZusatzblattBO> ZusatzblattList
        {
            get
            {
                return _zusatzblattList;
            }
        }

        public CollectionView<ZusatzblattBO> FilteredZusatzblattList
        {
            get
            {
                // The view is created lazily once, over the collection current at that moment. A
                // later setter on ZusatzblattList is not picked up by it.
                lock (_filteredZusatzblattList_lock)
                {
                    if (_filteredZusatzblattList == null)
                    {
                        _filteredZusatzblattList = new CollectionView<ZusatzblattBO>(this.ZusatzblattList);
                    }
                    return _filteredZusatzblattList;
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
                // Repeated values are ignored, and so is any change while Status is Loading. Such
                // a change is dropped, not deferred, so the filter keeps its previous text.
                if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
                    return;

                _fullTextSearch = value;
                OnPropertyChanged();
                UpdateFilter();
            }
        }

        public ZusatzblattBO CurrentZUSATZBLATT
        {
            get
            {
                return _currentZUSATZBLATT;
            }

            set
            {
                // Reference comparison; setting the same instance again raises no PropertyChanged.
                if (value == CurrentZUSATZBLATT)
                    return;

                _currentZUSATZBLATT = value;
                OnPropertyChanged();
            }
        }





        #endregion


        #region Implementation
        /// <summary>
        /// Rebuilds the filter, order and direction of FilteredZusatzblattList each time the search
        /// text changes. OrderBy CreatedOn with Reverse set to true gives the same newest-first
        /// order as the underlying list.
        /// </summary>
        private void UpdateFilter()
        {
            Predicate<ZusatzblattBO> fulltextcond;

            // Lower-casing both sides gives a case-insensitive substring match. For example "kl"
            // matches a Bemerkung of "Klinik".
            string fulltextsearch = FullTextSearch?.ToLower();

            // A null or empty search makes every record pass.
            if (String.IsNullOrEmpty(FullTextSearch))
            {
                fulltextcond = (b) => true;
            }
            else
            {
                // A record matches if its remark contains the text. An empty remark never matches.
                fulltextcond = (b) =>
                {
                    if ((String.IsNullOrEmpty(b.BO.Bemerkung) == false) && b.BO.Bemerkung.ToLower().Contains(fulltextsearch) == true)
                        return true;

                    return false;
                };
            }

            // Wrapped in a new lambda so the view always receives a fresh delegate built from the
            // current search text.
            FilteredZusatzblattList.Filter = (b) =>
            {
                return fulltextcond.Invoke(b);
            };
            FilteredZusatzblattList.OrderBy = (b) =>
            {
                return b.BO.CreatedOn;

            };
            FilteredZusatzblattList.Reverse = true;
        }
        #endregion

        #region Commandhandling

        /// <summary>
        /// Passes CreateNew "1" and no ZusatzblattID, so the edit view is opened for a new record
        /// of this BewohnerID.
        /// </summary>
        public void OnAddCommand()
        {
            NavigateToAsync("ZUSATZBLATT_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1")); 
        }


        /// <summary>
        /// Selects the item before navigating so OnSaveState records it. An unknown id does
        /// nothing.
        /// </summary>
        private void OnOpenCommand(System.Guid id)
        {
            var item = ZusatzblattList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            this.CurrentZUSATZBLATT = item;
            NavigateToAsync("ZUSATZBLATT_EDIT", PrepareParams("ZusatzblattID", item.GlobalID, "BewohnerID", _bewohnerid));
        }

        /// <summary>
        /// Same as OnOpenCommand except for the extra EditMode "1" parameter.
        /// </summary>
        public void OnEditCommand(System.Guid id)
        {
           
            var item = ZusatzblattList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            this.CurrentZUSATZBLATT = item;
            NavigateToAsync("ZUSATZBLATT_EDIT", PrepareParams("ZusatzblattID", item.GlobalID, "EditMode", "1", "BewohnerID", _bewohnerid));
        }


        /// <summary>
        /// The dialog is seeded with the item's current ReiterTypID. Choosing a type writes it at
        /// once. Choosing none means clearing it, which needs an OK confirmation and is skipped
        /// when no type is set. A cancelled dialog just refreshes the enabled states.
        /// </summary>
        private async void OnReiterCommand(Guid id)
        {
            var item = ZusatzblattList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            var args = new BrowseReiterTypArgs(item.BO.ReiterTypID);
            await RequestViewAction(args);

            if (args.Chosen == true)
            {
                if (args.ReiterTypID != null)
                {
                    // The local object is changed before the write. On failure it returns early,
                    // keeping the new value without calling EnableDisable. The write joins the
                    // record's pending queue group, as the clearing below does.
                    var serialgroupid = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                    item.BO.ReiterTypID = args.ReiterTypID;
                    var response = await EDKMApplicationSource.Application.CoreBackend.WriteZusatzblatt(
                                     EDKMApplicationSource.Application.CurrentAccount,
                                     EDKMApplicationSource.Application.CurrentMandant,
                                     item, serialgroupid);

                    if (response == null || response.HasError == true)
                        return;

                    // The backend's copy is merged back so fields set by the server show in the
                    // row.
                    item.BO.Merge(response.Payload.BO);
                }
                else
                {
                    // Nothing to clear; returns before the confirmation and without EnableDisable.
                    if (item.BO.ReiterTypID == null)
                        return;

                    if ((await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), String.Empty, MessageButton.OKCancel)) != MessageResult.OK)
                        return;

                    var serialgroupid = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID) ?? null;

                    item.BO.ReiterTypID = null;
                    var response = await EDKMApplicationSource.Application.CoreBackend.WriteZusatzblatt(
                                     EDKMApplicationSource.Application.CurrentAccount,
                                     EDKMApplicationSource.Application.CurrentMandant,
                                     item, serialgroupid);

                    if (response == null || response.HasError == true)
                        return;

                    item.BO.Merge(response.Payload.BO);
                }
            }
            EnableDisable();
        }




        /// <summary>
        /// Deleting is a soft delete: the record is marked inactive, stamped with the current user
        /// and time, and given a LoschBemerkung, then written back. It leaves ZusatzblattList only
        /// after a successful write. If the write fails, the item stays listed with its fields
        /// already changed.
        /// </summary>
        private async void OnDeleteCommand(System.Guid id)
        {
            var item = ZusatzblattList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            var args = new BrowseLoschBemerkungArgs(string.Empty);
            await RequestViewAction(args);

            if (args.Chosen == true)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                // LoschBemerkung joins the local time in the "G" general format, the user's
                // Kuerzel2 and the entered remark, separated by spaces.
                item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}",
                                                       DateTimeOffset.Now.LocalDateTime,
                                                      EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2,
                                                       args.Bemerkung);

                // Uses the record's own GlobalID as the content ID, so this write is grouped with
                // any other queued writes for the same record.
                var serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID) ?? null;

                var response = await EDKMApplicationSource.Application.CoreBackend.WriteZusatzblatt(
                                                    EDKMApplicationSource.Application.CurrentAccount,
                                                    EDKMApplicationSource.Application.CurrentMandant,
                                                    item, 
                                                    serialgroupid);

                if (response == null || response.HasError == true)
                    return;

   
                // FilteredZusatzblattList wraps this same collection, so the item is removed there
                // as well.
                this.ZusatzblattList.Remove(item);
                EnableDisable();
            }
        }
        #endregion

        #region EnableDisable
        /// <summary>
        /// Every command except Open depends on a right for ViewID and is also off in
        /// EmergencyMode. Delete uses the Update right, the same as Edit. GoBack is always disabled
        /// on this view.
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


            // Copies the command states onto each row so per-row buttons match. Items added later
            // by a sync are not touched until this runs again.
            foreach (var item in ZusatzblattList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
        }
        #endregion


    }
}
