/*
 * Loads the FragenBO entries for the "BewohnerID" parameter from CoreBackend into FragenList,
 * sorted by FragenDatum with the newest first, and exposes a lazily built FilteredFragenList that
 * FullTextSearch narrows. The first load clears and refills the list. Later refreshes run on the
 * UI task scheduler and sync into the existing list, merging only newer data and reselecting an
 * item when the current one is gone. Commands either navigate to "FRAGEN_EDIT" or request a view
 * action (Reiter choice, deletion remark, answer dialog), then write through WriteFragen and merge
 * the returned data back into the list item. OnEnableDisable sets command and per-item flags from
 * the user's access rights for ViewID and from EmergencyMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System.Collections.ObjectModel;
using System.Collections;

namespace DORRIVIK.Shared.VL
{
    public class FragenVL: DORRIVIKViewLogicBase
    {
        /// <summary>
        /// Parsed from Parameters["BewohnerID"] on every load and refresh; Int32.TryParse leaves it
        /// 0 when the text is not a number, and 0 is then sent to the backend as the filter.
        /// </summary>
        private int _bewohnerid;
        /// <summary>
        /// Backing list for FragenList. FilteredFragenList wraps whichever instance this holds when
        /// that view is first read.
        /// </summary>
        private ObservableCollection<FragenBO> _fragenList = new ObservableCollection<FragenBO>();
        private CollectionView<FragenBO> _filteredFragenList;
        /// <summary>
        /// Guards the lazy creation in FilteredFragenList, so concurrent first reads share one
        /// CollectionView instead of each building its own.
        /// </summary>
        private Object _filteredFragenList_lock = new Object();
        private FragenBO _currentFRG;

        [ViewLogicState]
        private string _fullTextSearch = String.Empty;

        public FragenVL()
        {
        }

        /// <summary>
        /// This key also selects the user's access rights in OnEnableDisable.
        /// </summary>
        protected override string ViewID
        {
            get
            {
                return "FRAGEN";
            }
        }

        /// <summary>
        /// Exposes the parsed id, which is 0 until a load or refresh has parsed the parameter; it
        /// is never null.
        /// </summary>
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
                return EnumDokumentKategorie.Fragen;
            }
        }

        /// <summary>
        /// Only a change to the FragenBO list triggers a reload, run through LongActionAsync; other
        /// types are handled by the base class alone.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(FragenBO))
                this.LongActionAsync(RefreshFragens);
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
            if (BO == null)
                return;
            // The exact type is compared, so a subclass of FragenBO is not merged here. The list
            // entry with the same GlobalID takes the changed data in place; if there is no such
            // entry, nothing happens.
            if(BO.GetType() == typeof(FragenBO) && BO != null)
            {
                FragenBO changed = BO as FragenBO;
                FragenList.FirstOrDefault((x) => x.GlobalID == changed.GlobalID)?.BO.Merge(changed.BO);
            }
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // The parameter is parsed before loading because _bewohnerid is the filter passed to
            // LoadFragenList.
            Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            FragenList.Clear();
            // LoadFragenList returns null on a backend error, which leaves the list empty after
            // the Clear above. Its result is already in newest-first order.
            foreach (var item in await LoadFragenList(_bewohnerid) ?? new List<FragenBO>())
                FragenList.Add(item);
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
            Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            // Unlike OnLoadDataAsync, this path syncs instead of clearing, so existing item
            // instances and the current selection survive where possible.
            await RefreshFragens();
        }

        protected Task RefreshFragens()
        {
            // The continuation runs on the UI task scheduler because it changes FragenList and
            // CurrentFRG, which the view observes.
            return LoadFragenList(_bewohnerid)
                .ContinueWith((t) =>
                {
                    // The selection is taken before the result is checked. On a fault or a null
                    // result the list is left exactly as it was.
                    FragenBO tmpitem = CurrentFRG;
                    if (t.IsFaulted || t.Result == null)
                        return;
                    List<FragenBO> data = t.Result;
                    // Items are matched by GlobalID. An existing item takes the incoming data only
                    // when the incoming ModifiedOn is later. The comparer orders by FragenDatum
                    // descending: an item dated the 5th against one dated the 3rd returns -1, so
                    // the 5th comes first.
                    FragenList.SyncList(data
                        , (x) => x.GlobalID
                        , (target, source) =>
                        {
                            if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                                target.BO.Merge(source.BO);
                        }
                        , (item1, item2) =>
                        {
                            if (item1.BO.FragenDatum > item2.BO.FragenDatum)
                                return -1;
                            if (item1.BO.FragenDatum < item2.BO.FragenDatum)
                                return 1;
                            return 0;
                        });
                    // The check is by reference. If the selected instance is no longer in the
                    // list, the first item (the newest) is selected, or null if the list is empty.
                    // Nothing changes when nothing was selected.
                    if (tmpitem != null && FragenList.FirstOrDefault(x => x == tmpitem) == null)
                        CurrentFRG = FragenList.FirstOrDefault();
                }, DORRIVIKApplicationSource.Application.UITaskScheduler);
        }

        /// <summary>
        /// Returns null for a null response or one with HasError, so callers can tell a failure
        /// from an empty list. A successful payload is copied into a new list ordered by
        /// FragenDatum descending.
        /// </summary>
        private async Task<List<FragenBO>> LoadFragenList(int bewohnerid)
        {
            ServiceResponse<List<FragenBO>> result = await  DORRIVIKApplicationSource.Application.CoreBackend.GetFragenList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid, true);
            if (result == null || result.HasError)
                return null;
            return new List<FragenBO>(result.Payload.OrderByDescending(x=>x.BO.FragenDatum));
        }

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
            // Only the GlobalID is stored, not the object, so OnLoadState has to find the item
            // again.
            if (CurrentFRG != null)
                storage.Set("CurrentItem", CurrentFRG.GlobalID);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
            // The lookup searches FragenList as it is at that moment, so the selection is restored
            // only if the matching item is already loaded; otherwise CurrentFRG becomes null.
            CurrentFRG = FragenList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));
        }

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            // The default "0" makes sure the key exists, because the load and refresh methods
            // index Parameters["BewohnerID"] directly.
            Parameters.Add("BewohnerID", "0");
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            // The keys registered here must match the strings in the command properties below,
            // which find commands by Key.
            Commands.Add(new PageCommand("AddCommand", OnAddCommand));
            Commands.Add(new PageCommand<FragenBO>("OpenCommand", OnOpenCommand));
            Commands.Add(new PageCommand<FragenBO>("EditCommand", OnEditCommand));
            Commands.Add(new PageCommand<FragenBO>("ReiterCommand", OnReiterCommand));
            Commands.Add(new PageCommand<FragenBO>("DeleteCommand", OnDeleteCommand));
            Commands.Add(new PageCommand<FragenBO>("AnswerCommand", OnAnswerCommand));
        }

        /// <summary>
        /// Each command property searches Commands by key on every read and casts the result; a
        /// missing key or a different command type yields null.
        /// </summary>
        public PageCommand AddCommand
        {
            get
            {
                return Commands.FirstOrDefault(x => x.Key == "AddCommand") as PageCommand;
            }
        }

        public PageCommand<FragenBO> OpenCommand
        {
            get
            {
                return Commands.FirstOrDefault(x => x.Key == "OpenCommand") as PageCommand<FragenBO>;
            }
        }

        public PageCommand<FragenBO> EditCommand
        {
            get
            {
                return Commands.FirstOrDefault(x => x.Key == "EditCommand") as PageCommand<FragenBO>;
            }
        }

        public PageCommand<FragenBO> ReiterCommand
        {
            get
            {
                return Commands.FirstOrDefault(x => x.Key == "ReiterCommand") as PageCommand<FragenBO>;
            }
        }

        public PageCommand<FragenBO> DeleteCommand
        {
            get
            {
                return Commands.FirstOrDefault(x => x.Key == "DeleteCommand") as PageCommand<FragenBO>;
            }
        }

        public PageCommand<FragenBO> AnswerCommand
        {
            get
            {
                return Commands.FirstOrDefault(x => x.Key == "AnswerCommand") as PageCommand<FragenBO>;
            }
        }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            // ImportNewMediaFS below finds this feature state by the same name.
            FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
        }

        public FeatureState ImportNewMediaFS
        {
            get
            {
                return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS");
            }
        }

        public ObservableCollection<FragenBO> FragenList
        {
            get
            {
                return _fragenList;
            }
            protected set
            {
                // Reference comparison: assigning the same instance raises no change notification.
                if (value == this.FragenList)
                    return;

                _fragenList = value;
                OnPropertyChanged(nameof(FragenList));
            }
        }

        public CollectionView<FragenBO> FilteredFragenList
        {
            get
            {
                lock (_filteredFragenList_lock)
                {
                    // The view is created once on first read and then reused for every later read
                    // and every filter update.
                    if (_filteredFragenList == null)
                        _filteredFragenList = new CollectionView<FragenBO>(FragenList);
                    return _filteredFragenList;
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
                // While the status is Loading, search input is ignored and the filter is not
                // rebuilt.
                if (String.Equals(value, this.FullTextSearch) || this.Status == EnumViewLogicState.Loading)
                    return;

                _fullTextSearch = value;
                OnPropertyChanged(nameof(FullTextSearch));

                // Runs only for a changed value outside Loading, and rebuilds the filter and
                // ordering of FilteredFragenList.
                UpdateFilter();
            }
        }

        public FragenBO CurrentFRG
        {
            get
            {
                return _currentFRG;
            }
            set
            {
                // Reference comparison, so only a different instance raises PropertyChanged.
                if (value == this.CurrentFRG)
                    return;

                _currentFRG = value;
                OnPropertyChanged(nameof(CurrentFRG));
            }
        }

        private void UpdateFilter()
        {
            Predicate<FragenBO> fulltextcond;
            // The search text is lowercased once and captured by the predicate below, so each item
            // test compares only lowercased text.
            String fulltextsearch = this.FullTextSearch?.ToLower();
            // An empty or null search matches every item. Otherwise an item matches when any of
            // Antwort, Fragen or FachPersonName contains the text, ignoring case through ToLower;
            // for example "arzt" matches a FachPersonName of "Dr. Arzt".
            if (String.IsNullOrEmpty(this.FullTextSearch))
                fulltextcond = (b) => true;
            else
                fulltextcond = (b) => {
                    if (!String.IsNullOrEmpty(b.BO.Antwort) && b.BO.Antwort.ToLower().Contains(fulltextsearch))
                        return true;
                    if (!String.IsNullOrEmpty(b.BO.Fragen) && b.BO.Fragen.ToLower().Contains(fulltextsearch))
                        return true;
                    if (!String.IsNullOrEmpty(b.FachPersonName) && b.FachPersonName.ToLower().Contains(fulltextsearch))
                        return true;
                    return false;
                };

            // Filter, OrderBy and Reverse are set together on every call, so the ordering by
            // FragenDatum with Reverse set is applied even when the search text is empty.
            this.FilteredFragenList.Filter = (b) =>
            {
                return fulltextcond(b);
            };
            this.FilteredFragenList.OrderBy = (b) =>
            {
                return b.FragenDatum;
            };
            this.FilteredFragenList.Reverse = true;
        }

        private void OnAddCommand()
        {
            // Navigates with CreateNew "1" and the current BewohnerID, so the edit view starts a
            // new entry for this Bewohner.
            NavigateToAsync("FRAGEN_EDIT", this.PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
        }

        private void OnOpenCommand(FragenBO item)
        {
            // The item is selected before navigating, so OnSaveState stores its GlobalID for the
            // return.
            CurrentFRG = item;
            NavigateToAsync("FRAGEN_EDIT", this.PrepareParams("FragenID", item.GlobalID));
        }

        public void OnEditCommand(FragenBO item)
        {
            if (item == null)
                return;
            CurrentFRG = item;
            // Same as OpenCommand, with EditMode "1" added; a null item does nothing.
            NavigateToAsync("FRAGEN_EDIT", this.PrepareParams("FragenID", item.GlobalID, "EditMode", "1"));
        }

        private async void OnReiterCommand(FragenBO item)
        {
            if (item == null)
                return;
            // The dialog starts with the item's current ReiterTypID.
            BrowseReiterTypArgs args = new BrowseReiterTypArgs(item.BO.ReiterTypID);

            await this.RequestViewAction(args);
            // There are three outcomes once a choice is made. A non-null ReiterTypID is set and
            // written. A null choice on an item that has a Reiter clears it after a Yes
            // confirmation and writes it. A null choice on an item with no Reiter does nothing.
            if (args.Chosen)
            {
                if (args.ReiterTypID != null)
                {
                    item.BO.ReiterTypID = args.ReiterTypID;
                    // The serial group id comes from the item's own GlobalID. The write result is
                    // merged back so the item carries the server's state.
                    var serialgroupid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                    var result = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFragen(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialgroupid);
                    if (result == null || result.HasError)
                        return;
                    item.BO.Merge(result.Payload.BO);
                }
                else if (item.BO.ReiterTypID != null)
                {
                    // Any answer other than Yes cancels before the item is changed.
                    if (await this.ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), String.Empty, MessageButton.YesNo) != MessageResult.Yes)
                        return;
                    item.BO.ReiterTypID = null;
                    var serialgroupid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                    var result = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFragen(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialgroupid);
                    if (result == null || result.HasError)
                        return;
                    item.BO.Merge(result.Payload.BO);
                }
            }
        }

        private async void OnDeleteCommand(FragenBO item)
        {
            if (item == null)
                return;
            BrowseLoschBemerkungArgs args = new BrowseLoschBemerkungArgs(String.Empty);
            await this.RequestViewAction(args);
            if (args.Chosen)
            {
                // This is a soft delete: the item is marked inactive, stamped with the current
                // user and time, and given a LoschBemerkung. For example, user Kuerzel2 "AB" with
                // remark "duplicate" gives "<local time in G format> AB duplicate".
                item.BO.IsActive = false;
                item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}"
                    , DateTimeOffset.Now.LocalDateTime
                    , DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2
                    , args.Bemerkung);

                var result = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFragen(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item);
                if (result == null || result.HasError)
                    return;
                // The item leaves the list only after a successful write, and EnableDisable then
                // refreshes the command and item flags.
                FragenList.Remove(item);

                EnableDisable();
            }
        }

        private async void OnAnswerCommand(FragenBO item)
        {
            if (item == null)
                return;
            if (item != null)
            {
                // The dialog edits a copy with a new GlobalID and ID -1, together with a copy of
                // its Pflegebericht if there is one, so the original is left unchanged until the
                // dialog finishes with Done. ErledigtDatum defaults to now when it is unset.
                FragenBO tmp = new FragenBO(item.BO.Clone(), null);
                if(item.Pflegebericht != null)
                {
                    tmp.Pflegebericht = new PflegeberichtBO(item.Pflegebericht.BO.Clone());
                    tmp.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                    tmp.Pflegebericht.BO.ID = -1;
                }
                tmp.BO.GlobalID = Guid.NewGuid();
                tmp.BO.ID = -1;
                if (!tmp.BO.ErledigtDatum.HasValue)
                    tmp.BO.ErledigtDatum = DateTimeOffset.Now;
                OpenFragenAntwortArgs args = new OpenFragenAntwortArgs(tmp);
                await this.RequestViewAction(args);
                if (args.Done)
                {
                    // The original is first written as inactive; only if that succeeds is the
                    // answered copy from the dialog written as a new record.
                    item.BO.IsActive = false;
                    item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
                    var writeresult = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFragen(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item);
                    if (writeresult == null || writeresult.HasError)
                        return;
                    
                    writeresult = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFragen(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, args.Fragen);
                    if (writeresult == null || writeresult.HasError)
                        return;
                    // The new record's data and ID are merged into the original list object, so
                    // the list entry now stands for the answered record without the list being
                    // reloaded.
                    item.BO.Merge(writeresult.Payload.BO);
                    item.BO.ID = writeresult.Payload.BO.ID;
                    // When both sides have a Pflegebericht it is merged in place; otherwise the
                    // returned one, which may be null, replaces it.
                    if (item.Pflegebericht != null && writeresult.Payload.Pflegebericht != null)
                    {
                        item.Pflegebericht.BO.Merge(writeresult.Payload.Pflegebericht.BO);
                        item.Pflegebericht.BO.ID = writeresult.Payload.Pflegebericht.BO.ID;
                    }
                    else 
                        item.Pflegebericht = writeresult.Payload.Pflegebericht;
                }
                // Runs after the dialog whether or not it finished with Done.
                EnableDisable();
            }
        }


        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();
            // Going back is always disabled. OpenCommand is always enabled, and every other
            // command needs its access right and no EmergencyMode: Insert for Add, Reiterset for
            // Reiter, and Update for Edit, Delete and Answer.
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
            AnswerCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update
                && !DORRIVIKApplicationSource.Application.EmergencyMode;
            foreach (FragenBO item in FragenList)
            {
                // Per-item flags copy the command states. Editing is also blocked for answered
                // items: with Update rights, an item with IsAnswered gets EditEnabled false but
                // AnswerEnabled true.
                item.EditEnabled = EditCommand.Enabled &&!item.IsAnswered;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
                item.AnswerEnabled = AnswerCommand.Enabled;
            }
        }

    }
}
