/*
 * Shows the excretion records of one resident, selected by the numeric "BewohnerID" parameter.
 * Records are loaded from the core backend into AusscheidungList, newest first.
 * FilteredAusscheidungList puts a full-text filter over that list. On a refresh, records are
 * synced in place, so existing item objects and the current selection survive. Commands open the
 * edit view or change a record's Reiter type through a browse dialog. Delete marks a record
 * inactive and writes it back. OnEnableDisable gates every editing command on the user's access
 * rights for ViewID and on emergency mode, then copies those flags onto each item.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Viewlogic
    /// </summary>
    public class AusscheidungVL : EDKMViewLogicBase
    {

        /// <summary>
        /// Gets the ID of the current ViewLogic.
        /// </summary>
        protected override string ViewID
        {
            // This key is used both for navigation and for access-right lookups in
            // OnEnableDisable.
            get { return "AUSSCHEIDUNG"; }
        }

        protected override int? BewohnerID
        {
            get
            {
                // This is the same field OnLoadDataAsync and OnRefreshDataAsync parse from the
                // parameters, so it reports 0 until data has been loaded.
                return _bewohnerid;
            }
        }
        protected override EnumDokumentKategorie? ExtDokumenteKategorie
        {
            get { return EnumDokumentKategorie.AusScheid; }
        }

        /// <summary>
        /// Holds the resident whose records are listed. OnAddCommand passes it on to the edit view
        /// and RefreshAuscheidungs reuses it.
        /// </summary>
        public int _bewohnerid = 0;

        public ObservableCollection<AusscheidungBO> _ausscheidungList = new ObservableCollection<AusscheidungBO>();
        /// <summary>
        /// Created lazily by FilteredAusscheidungList and guarded by the lock below.
        /// </summary>
        CollectionView<AusscheidungBO> _filteredAusscheidungList = null;
        public AusscheidungBO _currentAUSSCH = null;

        readonly object _filteredAusscheidungList_lock = new object();


        [ViewLogicState]
        string _fullTextSearch = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="AusscheidungVL" /> class.
        /// </summary>
        public AusscheidungVL()
            : base()
        { }


        /// <summary>
        /// When the local store reports that the whole AusscheidungBO list changed, the list is
        /// re-synced as a long action rather than rebuilt.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(AusscheidungBO))
            {
                LongActionAsync(() => { return RefreshAuscheidungs(); });
            }
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null)
            {
                return;
            }

            // A changed record is merged into the item with the same GlobalID. If no item matches,
            // the change is ignored here.
            if (BO.GetType() == typeof(AusscheidungBO)
               && BO != null)
            {
                var changed = BO as AusscheidungBO;
                AusscheidungList.FirstOrDefault(x => x.GlobalID == changed.GlobalID)?.BO.Merge(changed.BO);
            }

        }


        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // int.TryParse writes 0 into _bewohnerid when the parameter is not a number. The
            // parameter itself defaults to "0" in OnInitializeParameters.
            int.TryParse(Parameters["BewohnerID"],out _bewohnerid);

            // The list is cleared and refilled, so a full load replaces the item objects, unlike
            // the in-place sync done on refresh.
            AusscheidungList.Clear();

            var list = await LoadAusscheidungList(_bewohnerid);

            foreach (var _ausch in list)
                AusscheidungList.Add(_ausch);
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            await RefreshAuscheidungs();
        }

        /// <summary>
        /// The continuation runs on the UI task scheduler because it changes the bound collection
        /// and the selection. A faulted load or a null result leaves the list untouched.
        /// </summary>
        protected Task RefreshAuscheidungs()
        {
            return LoadAusscheidungList(_bewohnerid).ContinueWith(
            t =>
            {
                // The selection is captured before the sync so it can be checked against the list
                // afterwards.
                AusscheidungBO tmpitem = CurrentAUSSCH;

                if (t.IsFaulted || t.Result == null)
                {
                    return;
                }

                var remote = t.Result;

                // SyncList matches items by GlobalID. An existing item takes the remote data only
                // when the remote ModifiedOn is newer, so local edits that are more recent are
                // kept.
                AusscheidungList.SyncList(remote,
                                            x => x.GlobalID,
                                            (target, source) =>
                                            {
                                                if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                                                {
                                                    target.BO.Merge(source.BO);
                                                }
                                            }
                                        , (item1, item2)
                                                 => item1.BO.AusscheidungDatum > item2.BO.AusscheidungDatum ? -1
                                                             : item1.BO.AusscheidungDatum < item2.BO.AusscheidungDatum ? 1
                                                             : 0);


                AusscheidungBO tmpitem1 = AusscheidungList.FirstOrDefault(x => x == tmpitem);

                // If the previously selected item is gone after the sync, selection moves to the
                // first entry, the newest record, or to null if the list is empty. With no
                // previous selection, nothing changes.
                if (tmpitem != null && tmpitem1 == null)
                {
                    CurrentAUSSCH = AusscheidungList.FirstOrDefault();
                }

            }, EDKMApplicationSource.Application.UITaskScheduler);
        }

        /// <summary>
        /// Returns null when the response is missing or reports an error. Otherwise it returns a
        /// new list sorted by AusscheidungDatum, newest first.
        /// </summary>
        public async Task<List<AusscheidungBO>> LoadAusscheidungList(int bewohnerid)
        {
            ServiceResponse<List<AusscheidungBO>> response = await EDKMApplicationSource.Application.CoreBackend.GetAusscheidungList(
                                                                                                                    EDKMApplicationSource.Application.CurrentAccount,
                                                                                                                    EDKMApplicationSource.Application.CurrentMandant,
                                                                                                                    bewohnerid,
                                                                                                                    true);
            if (response == null || response.HasError)
            {
                return null;
            }

            return new List<AusscheidungBO>(response.Payload.OrderByDescending(x => x.BO.AusscheidungDatum));
        }

        /// <summary>
        /// Gives the sign of value1 minus value2 after converting both to decimal: 5 and 3 give 1,
        /// 3 and 5 give -1, equal values give 0. If either value is missing, it returns null. T
        /// must be a type that Convert.ToDecimal accepts.
        /// </summary>
        int? GetTrend<T>(T? value1, T? value2) where T : struct
        {
            if (value1.HasValue && value2.HasValue)
            {
                var tmp = Convert.ToDecimal(value1.Value) - Convert.ToDecimal(value2.Value);

                if (tmp > 0)
                    return 1;

                if (tmp < 0)
                    return -1;

                return 0;
            }

            return null;
        }

        // ViewLogics have the ability to store and restore their state using a simple mechanism: phone suspension and tombstoning as well normal tab switching
        // triggers OnSaveState and OnLoadState. The storage can hold any object but if you need to serialize the entire storage it can contain only primitves types (int, string etc).
        // Tombstoning completely destroys the application including views and viewlogics and this is the reason the mechanism is mainly used for.
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            // Only the GlobalID is stored, so the saved state holds a primitive value. Nothing is
            // written when no record is selected.
            if (CurrentAUSSCH != null)
                storage.Set("CurrentItem", CurrentAUSSCH.GlobalID);
        }

        //Restores the viewlogic from a previously saved state
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            // The saved GlobalID is looked up in the list as it stands at this point. If the item
            // is not loaded yet, the selection becomes null.
            CurrentAUSSCH = AusscheidungList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));

        }



        /// Sets the parameter values.
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // This default makes OnLoadDataAsync parse 0 when the caller passes no resident.
            Parameters.Add("BewohnerID", "0");
        }



        /// <summary>
        /// Called when [initialize commands].
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // Register commands
            Commands.Add(new PageCommand("AddCommand", OnAddCommand));
            // Each of these commands carries the GlobalID of the record it acts on.
            Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
            Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
            Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
            Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));

        }

        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>The add command.</value>
        public PageCommand AddCommand
        {
            get
            {
                // Commands are looked up by the key they were registered under in
                // OnInitializeCommands. An unregistered key yields null.
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand");

            }
        }

        /// <summary>
        /// Gets the open command.
        /// </summary>
        /// <value>The open command.</value>
        public PageCommand<Guid> OpenCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenCommand");

            }
        }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        /// <value>The edit command.</value>
        public PageCommand<Guid> EditCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditCommand");

            }
        }

        /// <summary>
        /// Gets the reiter command.
        /// </summary>
        /// <value>The reiter command.</value>
        public PageCommand<Guid> ReiterCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "ReiterCommand");

            }
        }


        /// <summary>
        /// Gets the delete command.
        /// </summary>
        /// <value>The delete command.</value>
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

            // Register FeatureStates
            FeatureStates.Add(new FeatureState("ImportNewMediaFS"));

        }


        public FeatureState ImportNewMediaFS
        {
            get
            {

                // Returns null if OnInitializeFeatureStates has not registered the feature yet.
                return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS");

            }
        }




        /// <summary>
        /// Property accessor for property AusscheidungList
        /// </summary>
        /// <value>Returns the Ausscheidung collection.</value>
        public ObservableCollection<AusscheidungBO> AusscheidungList
        {
            get { return _ausscheidungList; }
            protected set
            {
                // Only a different reference raises PropertyChanged.
                if (value == AusscheidungList) return;

                _ausscheidungList = value;

                OnPropertyChanged(nameof(AusscheidungList));
            }
        }

        public CollectionView<AusscheidungBO> FilteredAusscheidungList
        {
            get
            {
                // The lock makes sure only one view is created when this getter is reached from
                // several threads.
                lock (_filteredAusscheidungList_lock)
                {
                    if (_filteredAusscheidungList == null)
                    {
                        // The view wraps the collection AusscheidungList refers to at first
                        // access. Later replacing AusscheidungList through the setter does not
                        // rebuild it.
                        _filteredAusscheidungList = new CollectionView<AusscheidungBO>(AusscheidungList);
                    };

                    return _filteredAusscheidungList;
                }
            }
        }

        public string FullTextSearch
        {
            get { return _fullTextSearch; }
            set
            {
                // Input is ignored while the view logic is loading. The value is dropped, not
                // applied later.
                if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
                    return;

                _fullTextSearch = value;

                OnPropertyChanged(nameof(FullTextSearch));

                UpdateFilter();
            }
        }

        public AusscheidungBO CurrentAUSSCH
        {
            get
            {
                return _currentAUSSCH;
            }

            set
            {
                if (value == CurrentAUSSCH)
                    return;

                _currentAUSSCH = value;

                OnPropertyChanged(nameof(CurrentAUSSCH));
            }
        }


        private void UpdateFilter()
        {

            Predicate<AusscheidungBO> fulltextcond;

            // Both sides are lower-cased, so the match ignores case: "AB" matches a remark
            // containing "xaby".
            var fulltextsearch = FullTextSearch?.ToLower();

            if (String.IsNullOrEmpty(FullTextSearch))
            {
                // An empty search lets every record through.
                fulltextcond = b => true;
            }
            else
            {
                fulltextcond = b =>
                {
                    // A record passes when any one of the four text fields contains the search
                    // text. Empty or null fields are skipped.
                    if (!string.IsNullOrEmpty(b.AusscheidungartName)
                        && b.AusscheidungartName.ToLower().Contains(fulltextsearch))
                        return true;

                    if (!string.IsNullOrEmpty(b.BO.AusscheidungBemerkung)
                        && b.BO.AusscheidungBemerkung.ToLower().Contains(fulltextsearch))
                        return true;

                    if (!string.IsNullOrEmpty(b.BO.AusscheidungartBemerkung)
                        && b.BO.AusscheidungartBemerkung.ToLower().Contains(fulltextsearch))
                        return true;

                    if (!string.IsNullOrEmpty(b.AusscheidungBemerkungName)
                        && b.AusscheidungBemerkungName.ToLower().Contains(fulltextsearch))
                        return true;


                    return false;
                };
            }

            FilteredAusscheidungList.Filter = fulltextcond;

            // Sorting by date with Reverse set keeps the filtered view newest first, matching the
            // order of the underlying list.
            FilteredAusscheidungList.OrderBy = b => b.AusscheidungDatum;

            FilteredAusscheidungList.Reverse = true;
        }

        public void OnAddCommand()
        {
            // "CreateNew" tells the edit view to start a new record for this resident.
            NavigateToAsync("AUSSCHEIDUNG_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
        }

        public void OnOpenCommand(Guid ausschid)
        { 
            // The selection is set even when no record matches, which sets it to null. Navigation
            // still passes the given id.
            CurrentAUSSCH = AusscheidungList.FirstOrDefault(x => x.GlobalID == ausschid);

            NavigateToAsync("AUSSCHEIDUNG_EDIT", PrepareParams("AusscheidungID", ausschid));
        }

        public void OnEditCommand(Guid id)
        {
            // Unlike open, an unknown id stops here without navigating.
            var item = AusscheidungList.FirstOrDefault(x => x.GlobalID == id);
 
            if (item == null)
                return;

            CurrentAUSSCH = item;

            NavigateToAsync("AUSSCHEIDUNG_EDIT", PrepareParams("AusscheidungID", item.GlobalID, "EditMode", "1"));
        }

        /// <summary>
        /// The browse dialog returns Chosen plus an optional Reiter type. A chosen type is written
        /// at once. Choosing no type means clearing the current one, which needs a confirmation.
        /// </summary>
        private async void OnReiterCommand(Guid id)
        {
            var item = AusscheidungList.FirstOrDefault(x => x.GlobalID == id);

            if (item == null)
                return;

            var args = new BrowseReiterTypArgs(item.BO.ReiterTypID);

            await RequestViewAction(args);

            if (args.Chosen)
            {

                if (args.ReiterTypID.HasValue)
                {
                    // The serial group id is obtained for the record before the write and passed
                    // to the backend along with it.
                    Guid? serialgrpid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                    item.BO.ReiterTypID = args.ReiterTypID;

                    var res = await EDKMApplicationSource.Application.CoreBackend.WriteAusscheidung(
                                                                                EDKMApplicationSource.Application.CurrentAccount,
                                                                                EDKMApplicationSource.Application.CurrentMandant,
                                                                                item,
                                                                                serialgrpid);
                    if (res == null || res.HasError)
                        return;

                    // The server's version of the record is merged back so the local item matches
                    // what was stored.
                    item.BO.Merge(res.Payload.BO);
                }
                else
                {
                    // Clearing does nothing if the record has no Reiter type to begin with.
                    if (!item.BO.ReiterTypID.HasValue)
                        return;

                    MessageResult mrs = await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"),
                                                                string.Empty,
                                                                MessageButton.YesNo);

                    // No the user doesn't want to really clear the Reiter
                    if (mrs != MessageResult.Yes)
                        return;

                    Guid? serialgrpid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                    item.BO.ReiterTypID = null;

                    var res = await EDKMApplicationSource.Application.CoreBackend.WriteAusscheidung(
                                                                        EDKMApplicationSource.Application.CurrentAccount,
                                                                        EDKMApplicationSource.Application.CurrentMandant,
                                                                        item,
                                                                        serialgrpid);

                    if (res == null || res.HasError)
                        return;

                    item.BO.Merge(res.Payload.BO);
                }
            }
        }



        /// <summary>
        /// Deletion is done by marking the record inactive. It asks for a deletion remark first and
        /// only continues if the dialog reports Chosen.
        /// </summary>
        private async void OnDeleteCommand(Guid id)
        {
            var item = AusscheidungList.FirstOrDefault(x => x.GlobalID == id);

            if (item == null)
                return;

            var args = new BrowseLoschBemerkungArgs(string.Empty);

            await RequestViewAction(args);

            if (args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                // The remark reads as the local date and time in general format, the user's
                // Kuerzel2, then the entered text, joined by single spaces.
                item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

                var res = await EDKMApplicationSource.Application.CoreBackend.WriteAusscheidung(
                                                                        EDKMApplicationSource.Application.CurrentAccount,
                                                                        EDKMApplicationSource.Application.CurrentMandant,
                                                                        item,
                                                                        null);

                if (res == null || res.HasError)
                    return;
                
                // The item is removed locally only after the backend accepted the write.
                // EnableDisable then refreshes the command and item flags.
                AusscheidungList.Remove(item);

                EnableDisable();
            }
        }


        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Back navigation is always disabled in this view.
            this.GoBackCommand.Enabled = false;

            // Each editing command needs its access-right flag and also needs emergency mode to be
            // off. Open is always enabled. Delete is gated on the Update right, the same right as
            // Edit.
            this.AddCommand.Enabled = !(EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID)).Insert ? false : !EDKMApplicationSource.Application.EmergencyMode;
            this.OpenCommand.Enabled = true;
            this.EditCommand.Enabled = !(EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID)).Update ? false : !EDKMApplicationSource.Application.EmergencyMode;
            this.ReiterCommand.Enabled = !(EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID)).Reiterset ? false : !EDKMApplicationSource.Application.EmergencyMode;
            this.DeleteCommand.Enabled = !(EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID)).Update ? false : !EDKMApplicationSource.Application.EmergencyMode;

            // The per-item flags copy the command states, so every record shows the same
            // availability. Items added later keep their flags until the next call.
            foreach (var aussch in AusscheidungList)
            {
                aussch.EditEnabled = this.EditCommand.Enabled;
                aussch.ReiterEnabled = this.ReiterCommand.Enabled;
                aussch.DeleteEnabled = this.DeleteCommand.Enabled;
            }

        }
    }
}
