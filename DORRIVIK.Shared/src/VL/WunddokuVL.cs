/*
 * Builds the view state for one resident's list of wound documentation entries, which is loaded
 * from the core backend and shown through three filtered views: all entries, and entries split by
 * their horizontal position into a left and a right list. Loading and refreshing read the
 * BewohnerID parameter, fetch currently valid entries, and either replace the list or sync it in
 * place so that existing objects and the selection survive. Selecting an entry that has a wound
 * number fetches and caches every stage of that wound, and the Left and Right commands then step
 * through those stages. Row commands open, edit, set or clear a Reiter type, or soft-delete an
 * entry by writing it back through the backend. OnEnableDisable derives every command's enabled
 * flag from access rights, emergency mode and the current stage position.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// View logic for the wound documentation page, with the view ID "WUNDDOKU" and the resident ID
    /// taken from the BewohnerID parameter.
    /// </summary>
    public class WunddokuVL : EDKMViewLogicBase
    {
        /// <summary>
        /// Resident whose entries are loaded. It is parsed from the BewohnerID parameter on every
        /// load and refresh, and a value that fails to parse leaves it at 0.
        /// </summary>
        public int _bewohnerid = 0;

        /// <summary>
        /// Each of the three lazily created views has its own lock object, so that building one
        /// view does not block access to the others.
        /// </summary>
        object _filteredWunddokuList_lock = new object();
        CollectionView<WunddokuBO> _filteredWunddokuList = null;

        object _leftWunddokuList_lock = new object();
        CollectionView<WunddokuBO> _leftWunddokuList = null;

        object _rightWunddokuList_lock = new object();
        CollectionView<WunddokuBO> _rightWunddokuList = null;

        /// <summary>
        /// The entry selected in the list. CurrentWundStage may point to a different entry of the
        /// same wound while the user steps through its stages.
        /// </summary>
        WunddokuBO _currentWundDoku = null;
        WunddokuBO _currentWundStage = null;

        /// <summary>
        /// Source collection that all three CollectionViews wrap. It is filled by OnLoadDataAsync
        /// and kept in sync by RefreshWunddokus.
        /// </summary>
        [ViewLogicState]
        public ObservableCollection<WunddokuBO> _wunddokuList = new ObservableCollection<WunddokuBO>();

        /// <summary>
        /// Cache of stage lists keyed by wound number, each sorted by GultigVonDatum ascending. The
        /// CurrentWundDoku setter adds entries, and the shown code never removes them.
        /// </summary>
        [ViewLogicState]
        Dictionary<int, List<WunddokuBO>> _wundStages = new Dictionary<int, List<WunddokuBO>>();

        [ViewLogicState]
        string _fullTextSearch = string.Empty;

        public WunddokuVL()
        {
        }

        /// <summary>
        /// This ID is also the key for the access rights that OnEnableDisable checks.
        /// </summary>
        protected override string ViewID
        {
            get
            {
                return "WUNDDOKU";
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
                return EnumDokumentKategorie.Wund;
            }
        }

        /// <summary>
        /// When the local store reports that the set of WunddokuBO changed, the list is reloaded as
        /// a long action. When photos change, only the preview photo of each loaded entry is
        /// refreshed and no reload happens.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(WunddokuBO))
            {
                LongActionAsync(RefreshWunddokus);
            }

            if (t == typeof(WundPhotoBO))
            {
                foreach (var wundDokuBO in this.WunddokuList)
                {
                    wundDokuBO.RefreshPreviewPhoto();
                }
            }
        }

        /// <summary>
        /// Merges a single changed WunddokuBO into the loaded entry with the same GlobalID, so
        /// bound items update in place. A change with no matching entry is ignored.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null)
                return;

            if (BO.GetType() == typeof(WunddokuBO) && BO != null)
            {
                var changed = BO as WunddokuBO;
                var obj = this.WunddokuList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                obj?.BO.Merge(changed.BO);
            }
        }

        /// <summary>
        /// A full load that clears the list and refills it, unlike the refresh path. A failed
        /// backend call makes LoadWunddokuList return null, and the null-coalescing then leaves an
        /// empty list instead of throwing.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            int.TryParse(this.Parameters["BewohnerID"], out _bewohnerid);

            this.WunddokuList.Clear();

            foreach (var item in await LoadWunddokuList(_bewohnerid) ?? new List<WunddokuBO>())
            {
                this.WunddokuList.Add(item);
            }

            // The filters are reapplied after filling so the three views reflect the new contents.
            UpdateFilter();
        }

        /// <summary>
        /// Refreshes by syncing the existing list instead of clearing it, so that object identity
        /// and the current selection are kept where possible.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            int.TryParse(this.Parameters["BewohnerID"], out _bewohnerid);

            await RefreshWunddokus();

            // When another view hands back a WunddokuBO in the CommunicationBag, the list entry
            // with the same GlobalID is selected, since the handed-back object may not be the same
            // instance as the one in the list.
            if (CommunicationBag is WunddokuBO)
            {
                var dokuitem = CommunicationBag as WunddokuBO;
                this.CurrentWundDoku = this.WunddokuList.FirstOrDefault(x => x.GlobalID == dokuitem.GlobalID);
            }

            UpdateFilter();
        }

        /// <summary>
        /// Reloads the list and applies the result on the UI task scheduler, because WunddokuList
        /// is the bound source of the views.
        /// </summary>
        protected Task RefreshWunddokus()
        {
            return LoadWunddokuList(_bewohnerid).ContinueWith((t) =>
            {
                // A failed load, or the null LoadWunddokuList returns on a backend error, leaves
                // the current list untouched.
                if (t.IsFaulted || t.Result == null)
                    return;

                // The selection is captured before syncing so the code can tell afterwards whether
                // the selected entry survived.
                var tmpitem = CurrentWundDoku;

                var freshlist = t.Result;

                // Pausing the three views stops them from re-evaluating after every single insert,
                // remove or move during the sync. They are resumed once the list is complete.
                FilteredWunddokuList.PauseSourceSync();
                LeftWunddokuList.PauseSourceSync();
                RightWunddokuList.PauseSourceSync();

                // Entries are matched by GlobalID. An existing entry takes over the fresh data
                // only when the fresh copy has a later ModifiedOn. The comparer orders by
                // WunddokuDatum descending, so an entry dated the 10th comes before one dated the
                // 9th.
                WunddokuList.SyncList(
                    freshlist,
                    x => x.GlobalID,
                    (target, source) =>
                    {
                        if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                            target.BO.Merge(source.BO);
                    },
                    (item1, item2) => item1.BO.WunddokuDatum > item2.BO.WunddokuDatum ? -1 : item1.BO.WunddokuDatum < item2.BO.WunddokuDatum ? 1 : 0);

                FilteredWunddokuList.ResumeSourceSync();
                LeftWunddokuList.ResumeSourceSync();
                RightWunddokuList.ResumeSourceSync();

                // If the previously selected entry is no longer in the list, the first entry
                // becomes the selection, or null if the list is now empty.
                if (tmpitem != null && this.WunddokuList.FirstOrDefault(x => x == tmpitem) == null)
                    CurrentWundDoku = this.WunddokuList.FirstOrDefault();
            }, Application.UITaskScheduler);

        }


        /// <summary>
        /// Asks the backend for active entries of the given resident, with validfrom and validto
        /// both set to now. A null or error response returns null rather than an empty list, and
        /// callers use this to tell a failure from an empty result.
        /// </summary>
        public async Task<List<WunddokuBO>> LoadWunddokuList(int bewohnerid)
        {
            var response = await Application.CoreBackend.GetWunddokuList(
                Application.CurrentAccount,
                Application.CurrentMandant,
                bewohnerid,
                onlyactive: true,
                onlynotcured: false,
                validfrom: DateTimeOffset.Now,
                validto: DateTimeOffset.Now);

            if (response == null || response.HasError)
            {
                return null;
            }

            // The validity interval is checked again locally, and a null bound counts as open. For
            // example, GultigVonDatum yesterday with GultigBisDatum null keeps the entry, and
            // GultigBisDatum an hour ago drops it. The result is sorted newest WunddokuDatum
            // first.
            var now = DateTimeOffset.Now;
            var list =
              (from x in response.Payload
               where (x.BO.GultigVonDatum == null || x.BO.GultigVonDatum <= now) &&
                     (x.BO.GultigBisDatum == null || now <= x.BO.GultigBisDatum) //nur im GültigkeitsIntervall
               orderby x.BO.WunddokuDatum descending

               select x).ToList();

            return list;
        }

        /// <summary>
        /// Compares two nullable numeric values by converting both to decimal. It returns 1, -1 or
        /// 0 for greater, smaller or equal, and null if either value is missing. For example, 5 and
        /// 3 give a difference of 2 and return 1, and 2.5 and 2.5 return 0.
        /// </summary>
        private int? GetTrend<T>(T? value1, T? value2) where T : struct
        {
            if (value1 == null || value2 == null)
            {
                return null;
            }

            decimal diff = Convert.ToDecimal(value1.Value) - Convert.ToDecimal(value2.Value);
            if (diff > 0)
            {
                return 1;
            }
            else if (diff < 0)
            {
                return -1;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Only the GlobalID of the selection is stored under "CurrentItem", not the object, and
        /// nothing is stored when no entry is selected.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
            if (this.CurrentWundDoku != null)
                storage.Set<string, object>("CurrentItem", CurrentWundDoku.GlobalID);
        }

        /// <summary>
        /// Restores the selection by looking up the stored GlobalID in WunddokuList, so the
        /// selection is only found if the list is already filled when this runs. If no entry
        /// matches, CurrentWundDoku becomes null.
        /// </summary>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            this.CurrentWundDoku = this.WunddokuList.FirstOrDefault(x => x.GlobalID == storage.Get<string, Guid>("CurrentItem"));
        }

        /// <summary>
        /// The default value "0" makes the view load the list for resident 0 unless the caller
        /// supplies a real ID.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Hier kommt die Bewohnerid rein
            this.Parameters.Add("BewohnerID", "0");
        }

        #region Commands

        /// <summary>
        /// The keys registered here must match the strings the command properties look up, because
        /// a missing key makes those properties return null.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            //Left/Right-Command
            this.Commands.Add(new PageCommand("LeftCommand", OnLeftCommand));
            this.Commands.Add(new PageCommand("RightCommand", OnRightCommand));

            //BelmerelFlow-Commands
            this.Commands.Add(new PageCommand("AddCommand", OnAddCommand));
            // The row commands take the GlobalID of the entry they act on.
            this.Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
            this.Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
            this.Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
            this.Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));

        }

        /// <summary>
        /// Each command property searches Commands by key on every access and casts the result to
        /// the expected command type.
        /// </summary>
        public PageCommand LeftCommand
        {
            get
            {
                return this.Commands.FirstOrDefault<PageCommandBase>(x => x.Key == "LeftCommand") as PageCommand;
            }
        }

        public PageCommand RightCommand
        {
            get
            {
                return this.Commands.FirstOrDefault<PageCommandBase>(x => x.Key == "RightCommand") as PageCommand;
            }
        }

        public PageCommand AddCommand
        {
            get
            {
                return this.Commands.FirstOrDefault<PageCommandBase>(x => x.Key == "AddCommand") as PageCommand;
            }
        }

        public PageCommand<Guid> OpenCommand
        {
            get
            {
                return this.Commands.FirstOrDefault<PageCommandBase>(x => x.Key == "OpenCommand") as PageCommand<Guid>;
            }
        }

        public PageCommand<Guid> EditCommand
        {
            get
            {
                return this.Commands.FirstOrDefault<PageCommandBase>(x => x.Key == "EditCommand") as PageCommand<Guid>;
            }
        }

        public PageCommand<Guid> ReiterCommand
        {
            get
            {
                return this.Commands.FirstOrDefault<PageCommandBase>(x => x.Key == "ReiterCommand") as PageCommand<Guid>;
            }
        }

        public PageCommand<Guid> DeleteCommand
        {
            get
            {
                return this.Commands.FirstOrDefault<PageCommandBase>(x => x.Key == "DeleteCommand") as PageCommand<Guid>;
            }
        }

        /// <summary>
        /// Registers the PropertyPanelFS feature state, which the PropertyPanelFS property looks up
        /// by name.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            this.FeatureStates.Add(new FeatureState("PropertyPanelFS"));
        }

        public FeatureState PropertyPanelFS
        {
            get
            {
                return this.FeatureStates.FirstOrDefault<FeatureState>(x => x.FeatureName == "PropertyPanelFS");
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter skips identical assignments. Views that were already created keep wrapping
        /// the collection instance that was current when they were first accessed.
        /// </summary>
        public ObservableCollection<WunddokuBO> WunddokuList
        {
            get
            {
                return _wunddokuList;
            }
            protected set
            {
                if (value == this.WunddokuList)
                    return;
                _wunddokuList = value;
                OnPropertyChanged("WunddokuList");
            }
        }

        /// <summary>
        /// Lazily creates a view over WunddokuList under its own lock, so concurrent first accesses
        /// still produce a single instance. UpdateFilter sets its filter and order.
        /// </summary>
        public CollectionView<WunddokuBO> FilteredWunddokuList
        {
            get
            {
                lock (_filteredWunddokuList_lock)
                {
                    if (_filteredWunddokuList == null)
                    {
                        _filteredWunddokuList = new CollectionView<WunddokuBO>(WunddokuList);
                    }
                    return _filteredWunddokuList;
                }
            }
        }

        /// <summary>
        /// Shows entries whose WundX is at most 185, ordered by WundY.
        /// </summary>
        public CollectionView<WunddokuBO> LeftWunddokuList
        {
            get
            {
                lock (_leftWunddokuList_lock)
                {
                    if (_leftWunddokuList == null)
                    {
                        _leftWunddokuList = new CollectionView<WunddokuBO>(WunddokuList);
                    }
                    return _leftWunddokuList;
                }
            }
        }

        /// <summary>
        /// Shows entries whose WundX is greater than 185, ordered by WundY.
        /// </summary>
        public CollectionView<WunddokuBO> RightWunddokuList
        {
            get
            {
                lock (_rightWunddokuList_lock)
                {
                    if (_rightWunddokuList == null)
                    {
                        _rightWunddokuList = new CollectionView<WunddokuBO>(WunddokuList);
                    }
                    return _rightWunddokuList;
                }
            }
        }

        /// <summary>
        /// Setting the selection also chooses the stage. Without a wound number, the stage is the
        /// entry itself. With a wound number, the stage is the entry's own record inside that
        /// wound's cached stage list.
        /// </summary>
        public WunddokuBO CurrentWundDoku
        {
            get
            {
                return _currentWundDoku;
            }
            set
            {
                if (value == this.CurrentWundDoku)
                    return;

                _currentWundDoku = value;
                OnPropertyChanged("CurrentWundDoku");

                if (_currentWundDoku != null)
                {
                    if (_currentWundDoku.BO.WundNr != null)
                    {
                        // The stage is cleared first, so if the backend call below fails, the
                        // setter returns with no stage selected and nothing cached, and the next
                        // selection of this wound tries the fetch again.
                        CurrentWundStage = null;

                        var wundNr = (int)_currentWundDoku.BO.WundNr;
                        if (!WundStages.ContainsKey(wundNr))
                        {
                            // The backend call is run through BelmerelTask.Sync so the setter can
                            // use its result directly. A null or error response is handled by the
                            // check below.
                            var r = BelmerelTask.Sync(()=>Application.CoreBackend.GetWunddokuListForWundNr(Application.CurrentAccount, Application.CurrentMandant, _bewohnerid, wundNr), (ServiceResponse<List<WunddokuBO>>)null);
                            if (r == null || r.HasError)
                            {
                                return;
                            }

                            // Stages are sorted by GultigVonDatum ascending, so index 0 is the
                            // earliest stage. This is the order that the Left and Right commands
                            // step through.
                            var stages = r.Payload.OrderBy(x => x.GultigVonDatum).ToList();
                            WundStages.Add(wundNr, stages);
                            // The stage is the record with the selected entry's GlobalID. If the
                            // stage list does not contain it, the stage becomes null.
                            CurrentWundStage = WundStages[wundNr].FirstOrDefault(x => x.GlobalID == _currentWundDoku.GlobalID);
                        }
                        else
                        {
                            CurrentWundStage = WundStages[wundNr].FirstOrDefault(x => x.GlobalID == _currentWundDoku.GlobalID);
                        }
                    }
                    else
                    {
                        CurrentWundStage = _currentWundDoku;
                    }
                }
                else
                {
                    CurrentWundStage = _currentWundDoku;
                }
            }
        }

        public Dictionary<int, List<WunddokuBO>> WundStages
        {
            get
            {
                return _wundStages;
            }
        }

        /// <summary>
        /// Every change of the stage calls EnableDisable, so the Left and Right buttons follow the
        /// new position.
        /// </summary>
        public WunddokuBO CurrentWundStage
        {
            get
            {
                return _currentWundStage;
            }
            set
            {
                if (value == this.CurrentWundStage)
                    return;

                _currentWundStage = value;

                OnPropertyChanged("CurrentWundStage");

                this.EnableDisable();
            }
        }

        /// <summary>
        /// Changes are ignored while the view is saving. Any other change reapplies the filters at
        /// once.
        /// </summary>
        public string FullTextSearch
        {
            get
            {
                return _fullTextSearch;
            }
            set
            {
                if (string.Equals(value, this.FullTextSearch) || this.Status == EnumViewLogicState.Saving)
                    return;

                _fullTextSearch = value;
                OnPropertyChanged("FullTextSearch");

                UpdateFilter();
            }
        }
        #endregion

        #region Utility

        /// <summary>
        /// Builds one search predicate and sets it, together with each view's position test and
        /// sort key, on all three views.
        /// </summary>
        void UpdateFilter()
        {
            // The search text is lowercased once. The wound number comparison trims both sides,
            // but the substring checks use the untrimmed text, so a trailing space is part of the
            // search.
            var fulltextsearch = this.FullTextSearch?.ToLower();

            Predicate<WunddokuBO> fulltextcond;

            if (string.IsNullOrEmpty(this.FullTextSearch))
            {
                fulltextcond = b =>
                {
                    return true;
                };
            }
            else
            {
                // The wound number must match exactly, so "12" matches wound 12 but not wound 112.
                // The text fields match by case-insensitive substring, so "arm" matches a caption
                // containing "Unterarm". An entry passes if any one of the checks matches.
                fulltextcond = b =>
                {
                    if (b.BO.WundNr.HasValue)
                    {
                        if (b.BO.WundNr.ToString().Trim() == fulltextsearch.Trim())
                        {
                            return true;
                        }
                    }

                    if (!string.IsNullOrEmpty(b.HerkunftName) && b.HerkunftName.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }

                    if (!string.IsNullOrEmpty(b.ItemCaption) && b.ItemCaption.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }

                    if (!string.IsNullOrEmpty(b.KlassifikationName) && b.KlassifikationName.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }

                    if (!string.IsNullOrEmpty(b.WundReinigungName) && b.WundReinigungName.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }

                    if (!string.IsNullOrEmpty(b.WundtypName) && b.WundtypName.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }

                    return false;
                };
            }

            //FilteredWunddokuList
            FilteredWunddokuList.Filter = (WunddokuBO b) =>
            {
                return fulltextcond(b);
            };

            // The full list is ordered by wound number.
            FilteredWunddokuList.OrderBy = (WunddokuBO b) => { return b.BO.WundNr; };

            //LeftWunddokuList
            LeftWunddokuList.Filter = (WunddokuBO b) =>
            {
                return (fulltextcond(b) && b.BO.WundX <= 185);
            };

            LeftWunddokuList.OrderBy = (WunddokuBO b) => { return b.BO.WundY; };

            //RightWunddokuList
            RightWunddokuList.Filter = (WunddokuBO b) =>
            {
                return (fulltextcond(b) && b.BO.WundX > 185);
            };

            RightWunddokuList.OrderBy = (WunddokuBO b) => { return b.BO.WundY; };
        }

        /// <summary>
        /// Navigates to the edit view in create mode for the current resident.
        /// </summary>
        public void OnAddCommand()
        {
            this.NavigateToAsync("WUNDDOKU_EDIT", this.PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
        }

        /// <summary>
        /// Selects the entry before navigating, even if no entry with that ID is loaded, in which
        /// case the selection becomes null. The navigation carries only the ID.
        /// </summary>
        public void OnOpenCommand(Guid id)
        {
            this.CurrentWundDoku = this.WunddokuList.FirstOrDefault(x => x.GlobalID == id);
            this.NavigateToAsync("WUNDDOKU_EDIT", this.PrepareParams("WunddokuID", id));
        }

        /// <summary>
        /// Unlike the open command, this does nothing when the ID is not found, and it opens the
        /// edit view with EditMode set to "1".
        /// </summary>
        public void OnEditCommand(Guid id)
        {
            var item = this.WunddokuList.FirstOrDefault(x => x.GlobalID == id);
            if (item != null)
            {
                this.CurrentWundDoku = item;
                this.NavigateToAsync("WUNDDOKU_EDIT", this.PrepareParams("WunddokuID", item.GlobalID, "EditMode", "1"));
            }
        }

        /// <summary>
        /// Lets the user choose a Reiter type in a view action and writes the entry back. A chosen
        /// type is set and saved. Choosing no type clears an existing type only after a yes/no
        /// confirmation. After a successful write, the backend's returned BO is merged into the
        /// item. A failed write returns without merging.
        /// </summary>
        private async void OnReiterCommand(Guid id)
        {
            var item = this.WunddokuList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            var args = new BrowseReiterTypArgs(item.BO.ReiterTypID);
            await RequestViewAction(args);

            if (args.Chosen)
            {
                if (args.ReiterTypID != null)
                {
                    // The serial group is derived from the entry's GlobalID and passed along with
                    // the write.
                    var serialgroup = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                    item.BO.ReiterTypID = args.ReiterTypID;

                    //write item
                    var r = await Application.CoreBackend.WriteWunddoku(Application.CurrentAccount, Application.CurrentMandant, item, serialgroup);
                    if (r == null || r.HasError)
                    {
                        return;
                    }
                    else
                    {
                        item.BO.Merge(r.Payload.BO);
                    }
                }
                else
                {
                    if (item.BO.ReiterTypID != null)
                    {
                        var answer = await ShowMessageBoxAsync(Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), string.Empty, MessageButton.YESNO);
                        if (answer != MessageResult.YES)
                        {
                            return;
                        }

                        var serialgroup = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                        item.BO.ReiterTypID = null;

                        //write item
                        var r = await Application.CoreBackend.WriteWunddoku(Application.CurrentAccount, Application.CurrentMandant, item, serialgroup);
                        if (r == null || r.HasError)
                        {
                            return;
                        }
                        else
                        {
                            item.BO.Merge(r.Payload.BO);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Soft-deletes an entry. After the user enters a remark, the entry is marked inactive,
        /// stamped with the current user and time, and written to the backend. It is removed from
        /// the local list only if the write succeeds.
        /// </summary>
        private async void OnDeleteCommand(Guid id)
        {
            var item = this.WunddokuList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            var args = new BrowseLoschBemerkungArgs(string.Empty);
            await RequestViewAction(args);

            if (args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                // The deletion remark combines the local date and time in general "G" format, the
                // user's Kuerzel2 and the entered remark, separated by spaces.
                item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

                var serialgroup = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                var r = await Application.CoreBackend.WriteWunddoku(Application.CurrentAccount, Application.CurrentMandant, item, serialgroup);
                if (r == null || r.HasError)
                {
                    return;
                }

                this.WunddokuList.Remove(item);

                EnableDisable();
            }
        }

        /// <summary>
        /// Steps to the previous, earlier stage of the current wound. For stages [A, B, C] with B
        /// current, the stage moves to A. At A the index is 0 and nothing changes. Nothing happens
        /// when the wound's stages are not cached or the current stage is not among them.
        /// </summary>
        async void OnLeftCommand()
        {
            if (this.CurrentWundDoku == null || this.CurrentWundDoku.BO.WundNr == null)
                return;

            var wundNr = (int)this.CurrentWundDoku.BO.WundNr;

            if (WundStages.ContainsKey(wundNr))
            {
                if (!WundStages[wundNr].Contains(CurrentWundStage))
                    return;

                var index = WundStages[wundNr].IndexOf(CurrentWundStage);

                if (index > 0)
                {
                    index--;
                    CurrentWundStage = WundStages[wundNr][index];
                    EnableDisable();
                }
            }
        }

        /// <summary>
        /// Steps to the next, later stage. For stages [A, B, C] with B current, the stage moves to
        /// C. At C the index equals Count - 1 and nothing changes.
        /// </summary>
        async void OnRightCommand()
        {
            if (this.CurrentWundDoku == null || this.CurrentWundDoku.BO.WundNr == null)
                return;

            var wundNr = (int)this.CurrentWundDoku.BO.WundNr;

            if (WundStages.ContainsKey(wundNr))
            {
                if (!WundStages[wundNr].Contains(CurrentWundStage))
                    return;

                var index = WundStages[wundNr].IndexOf(CurrentWundStage);

                if (index < WundStages[wundNr].Count - 1)
                {
                    index++;
                    CurrentWundStage = WundStages[wundNr][index];
                    EnableDisable();
                }
            }
        }

        /// <summary>
        /// GoBackCommand is always disabled in this view. The Add, Edit, Reiter and Delete commands
        /// require the matching access right for "WUNDDOKU" and no emergency mode, and Delete is
        /// gated by the Update right.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            this.GoBackCommand.Enabled = false;

            this.AddCommand.Enabled = (Application.CurrentUser.GetAccessRight(this.ViewID).Insert && !Application.EmergencyMode);
            this.OpenCommand.Enabled = true;
            this.EditCommand.Enabled = (Application.CurrentUser.GetAccessRight(this.ViewID).Update && !Application.EmergencyMode);
            this.ReiterCommand.Enabled = (Application.CurrentUser.GetAccessRight(this.ViewID).Reiterset && !Application.EmergencyMode);
            this.DeleteCommand.Enabled = (Application.CurrentUser.GetAccessRight(this.ViewID).Update && !Application.EmergencyMode);

            // Left and Right are enabled only when the wound's stages are cached, no async load or
            // save is running, and the current stage is not the first or last one respectively. In
            // every other case both are disabled.
            if (this.CurrentWundDoku != null)
            {
                if (CurrentWundDoku.BO.WundNr != null)
                {
                    var wundNr = (int)CurrentWundDoku.BO.WundNr;
                    if (WundStages.ContainsKey(wundNr))
                    {
                        this.LeftCommand.Enabled = (!AsyncLoadingInProgress && !AsyncSavingInProgress && WundStages[wundNr].Count > 0 && WundStages[wundNr].FirstOrDefault() != CurrentWundStage);
                        this.RightCommand.Enabled = (!AsyncLoadingInProgress && !AsyncSavingInProgress && WundStages[wundNr].Count > 0 && WundStages[wundNr].LastOrDefault() != CurrentWundStage);
                    }
                    else
                    {
                        this.LeftCommand.Enabled = false;
                        this.RightCommand.Enabled = false;
                    }
                }
                else
                {
                    this.LeftCommand.Enabled = false;
                    this.RightCommand.Enabled = false;
                }
            }
            else
            {
                this.LeftCommand.Enabled = false;
                this.RightCommand.Enabled = false;
            }

            // The flags are copied onto each row. Editing a row is further limited to entries with
            // no GultigBisDatum.
            foreach (var item in this.WunddokuList)
            {
                item.EditEnabled = this.EditCommand.Enabled && item.GultigBisDatum == null;
                item.ReiterEnabled = this.ReiterCommand.Enabled;
                item.DeleteEnabled = this.DeleteCommand.Enabled;
                item.OpenEnabled = this.OpenCommand.Enabled;
            }
        }
        #endregion
    }
}
