/*
 * Drives a screen that lists FragenBO records, each paired with a BewohnerBO, for one house and
 * station. From there the user answers, tags, soft-deletes, filters and sorts them, and changes
 * are written through the core backend. OnLoadDataAsync picks the house and station from the
 * user's last choices, and RefreshFragenAsync fills FragenList from the backend.
 * UpdateFragenFilter then sets the filter and sort key on FilteredFragenList, a view built over
 * that same collection. The FachPerson, search and order setters rerun UpdateFragenFilter, and
 * most setters ignore input while Status is Loading. OnSaveDataAsync writes only entries flagged
 * IsChanged, and leaving the view stores the chosen house, station and FachPerson for the next
 * session.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;



namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// View logic whose FragenList holds FragenBO/BewohnerBO pairs. Item1 is the record that is
    /// edited and sent to WriteFragen. Item2 is used here only for merging, filtering and sorting
    /// and is never written by this class.
    /// </summary>
    public class FragenAntwortenVL : EDKMViewLogicBase
    {
        /// <summary>
        /// Created on first read of FilteredFragenList over _fragenList. UpdateFragenFilter
        /// replaces its Filter and OrderBy each time it runs.
        /// </summary>
        CollectionView<Tuple<FragenBO, BewohnerBO>> _filteredFragenList;
        Tuple<FragenBO, BewohnerBO> _currentFragen;

        /// <summary>
        /// The FachPersonBO whose questions are listed. Null does not mean all questions:
        /// UpdateFragenFilter then shows only questions that have no FachpersonID.
        /// </summary>
        FachPersonBO _currentFachPerson;

        /// <summary>
        /// The three order flags are kept so that setting one true clears the other two.
        /// UpdateFragenFilter checks Lastname first, then ZimmerNr, then Creation.
        /// </summary>
        [ViewLogicState]
        bool _orderByCreation;

        [ViewLogicState]
        bool _orderByLastname;

        [ViewLogicState]
        bool _orderByZimmerNr;

        [ViewLogicState]
        string _errorMessage;

        [ViewLogicState]
        HausBO _currentHaus;


        [ViewLogicState]
        StationBO _currentStation;



        /// <summary>
        /// Source collection for FilteredFragenList. RefreshFragenAsync clears and refills this
        /// instance instead of assigning a new one, so the view built on it keeps the same source.
        /// </summary>
        ObservableCollection<Tuple<FragenBO, BewohnerBO>> _fragenList = new ObservableCollection<Tuple<FragenBO, BewohnerBO>>();

        /// <summary>
        /// Guards the lazy creation in FilteredFragenList, so two threads reading it for the first
        /// time at once still share a single view.
        /// </summary>
        Object _filteredFragenList_lock = new object();

        [ViewLogicState]
        string _fullTextSearch = string.Empty;






        public FragenAntwortenVL()
        {
        }


        #region ViewLogicBase Members

        public override string Caption
        {
            get
            {
                return GetStringTranslation(nameof(Caption), "Answer questions");
            }
        }


        protected override void OnInitialize()
        {
            base.OnInitialize();
        }


        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
            // A change to either list can add, drop or alter pairs, so the whole list is fetched
            // again as a long action rather than patched entry by entry.
            if (t == typeof(FragenBO) || t == typeof(BewohnerBO))
            {
                LongActionAsync(RefreshFragenAsync);
            }
        }


        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null)
                return;

            if (BO.GetType() == typeof(FragenBO))
            {
                // Matched by GlobalID so the incoming data is merged into the instance already in
                // the list, keeping selection and bindings on the same object.
                var frg = FragenList.FirstOrDefault(x => x.Item1.BO.GlobalID == ((FragenBO)BO).BO.GlobalID);
                if (frg != null)
                {
                    //Check if prior to Merge, it was unchanged.
                    bool isunchanged = !frg.Item1.IsChanged;

                    frg.Item1.BO.Merge(((FragenBO)BO).BO);

                    // If the entry had no pending edits, the merged remote values become its new
                    // baseline so they are not written back. If it had edits, it stays changed and
                    // OnSaveDataAsync still sends the user's edits.
                    if (isunchanged)
                        frg.Item1.AcceptChanges();
                }
            }

            if (BO.GetType() == typeof(BewohnerBO))
            {
                // Several questions can share one BewohnerBO, so every pair whose Item2 matches is
                // merged, not just the first.
                foreach (var frg in FragenList.Where(x => x.Item2.BO.GlobalID == ((BewohnerBO)BO).BO.GlobalID))
                {
                    frg.Item2.BO.Merge(((BewohnerBO)BO).BO);
                }
            }
        }


        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            //Default settings
            CurrentHaus = EDKMApplicationSource.Application.HausCache.ActiveItems.ToList()
                                .OrderBy(x => x.BO.Name)
                                .FirstOrDefault(x => x.BO.Name == EDKMApplicationSource.Application.CurrentUser.BO.LastHaus);

            // Fallback when no active house matches the user's LastHaus name: the alphabetically
            // first active house is taken. If there are no active houses, CurrentHaus stays null.
            if (CurrentHaus == null)
            {
                CurrentHaus = EDKMApplicationSource.Application.HausCache.ActiveItems.ToList()
                                   .OrderBy(x => x.BO.Name)
                                   .FirstOrDefault();
            }

            // The station is searched only within CurrentHaus, by the user's LastStation name, so
            // a station of the same name in another house is not picked.
            CurrentStation = EDKMApplicationSource.Application.StationCache.ActiveItems.ToList()
                                    .OrderBy(x => x.BO.Name)
                                    .FirstOrDefault(x => x.BO.HausID == CurrentHaus.ID && x.BO.Name == EDKMApplicationSource.Application.CurrentUser.BO.LastStation);

            // Otherwise the alphabetically first active station of CurrentHaus is used.
            if (CurrentStation == null)
            {
                CurrentStation = EDKMApplicationSource.Application.StationCache.ActiveItems.ToList()
                                    .OrderBy(x => x.BO.Name)
                                    .FirstOrDefault(x => x.BO.HausID == CurrentHaus.ID);
            }


            // Data is fetched only after house and station are set, because LoadFragen passes both
            // to GetFragenList.
            await RefreshFragenAsync();

            // Only the exact texts are recognised. "Zimmer" selects room order; "Lastname", null,
            // empty or any other value all end in last-name order.
            string orderby = EDKMApplicationSource.Application.CurrentUser.BO.LastBewohnerOrder;
            if (!string.IsNullOrEmpty(orderby) && orderby == "Lastname")
                OrderByLastname = true;
            else if (!string.IsNullOrEmpty(orderby) && orderby == "Zimmer")
                OrderByZimmerNr = true;
            else
                OrderByLastname = true;
        }


        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
            // Reload first, then reapply the filter and sort so they act on the fresh entries.
            await RefreshFragenAsync();
            await UpdateFragenFilter();
        }


        protected async Task RefreshFragenAsync()
        {
            FragenList.Clear();
            foreach (var bo in await LoadFragen())
            {
                // Freshly loaded entries are marked unchanged, so OnSaveDataAsync does not send
                // them back unless the user edits them.
                bo.Item1.AcceptChanges();
                FragenList.Add(bo);
            }
            // Selects the first loaded pair, or null when nothing was loaded.
            CurrentFragen = FragenList.FirstOrDefault();
        }


        async Task<List<Tuple<FragenBO, BewohnerBO>>> LoadFragen()
        {
            var res = await EDKMApplicationSource.Application.CoreBackend.GetFragenList(
                           EDKMApplicationSource.Application.CurrentAccount,
                           EDKMApplicationSource.Application.CurrentMandant,
                           CurrentHaus,
                           CurrentStation,
                           true,
                           true);

            // A missing or failed response yields an empty list, so RefreshFragenAsync ends with
            // an empty FragenList rather than keeping the old entries.
            if (res == null || res.HasError)
                return new List<Tuple<FragenBO, BewohnerBO>>();

            return new List<Tuple<FragenBO, BewohnerBO>>(res.Payload);
        }


        protected override async Task<bool> OnSaveDataAsync()
        {
            // If the base save reports failure, no question is written.
            if (!await base.OnSaveDataAsync())
                return false;

            bool result = true;

            // Each changed entry is stamped with the current user and time and written on its own,
            // so one failed write does not stop the others.
            foreach (var frg in FragenList.Where(x => x.Item1.IsChanged))
            {
                frg.Item1.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                frg.Item1.BO.ModifiedOn = DateTimeOffset.Now;

                var res = await EDKMApplicationSource.Application.CoreBackend.WriteFragen(
                                             EDKMApplicationSource.Application.CurrentAccount,
                                             EDKMApplicationSource.Application.CurrentMandant,
                                             frg.Item1);

                // A failed write leaves the entry changed so the next save tries it again. The
                // method then returns false even when other writes succeeded.
                if (res.HasError)
                    result = false;
                else
                    frg.Item1.AcceptChanges();
            }

            return result;
        }


        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
            // Only the ID is stored; OnLoadState resolves it again through FachPersonCache.
            if (CurrentFachPerson != null)
                storage.Set<string, object>("CurrentFachpersonID", CurrentFachPerson.ID);

            // Falls back to "LastName" when neither flag is set, which includes the case where
            // order by creation is active.
            if (OrderByLastname)
                storage.Set<string, object>("OrderBy", "LastName");
            else if (OrderByZimmerNr)
                storage.Set<string, object>("OrderBy", "ZimmerNr");
            else
                storage.Set<string, object>("OrderBy", "LastName");
        }


        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            // Reads the ID stored by OnSaveState. Assigning through the CurrentFachPerson setter
            // reruns the filter when the value differs and the view is not loading.
            int fachpersonid = storage.Get<string, int>("CurrentFachpersonID");
            EDKMApplicationSource.Application.FachPersonCache.TryGetData(fachpersonid, out FachPersonBO fp);
            CurrentFachPerson = fp;
        }


        protected override async Task<bool> OnNavigatingFromAsync(bool navigatingBack)
        {
            // If the base refuses navigation, nothing below is persisted.
            if (!await base.OnNavigatingFromAsync(navigatingBack))
                return false;


            //Refresh current account data
            var acc = await EDKMApplicationSource.Application.CoreBackend.GetAccount(EDKMApplicationSource.Application.CurrentAccount.ID);

            // When the account cannot be reloaded, navigation is still allowed, but none of the
            // state below is saved.
            if (acc.HasError)
                return true;

            // The server copy is merged in first, so WriteAccount below sends current account data
            // together with the local change.
            EDKMApplicationSource.Application.CurrentAccount.BO.Merge(acc.Payload.BO);


            //Save current status
            if (CurrentFachPerson != null)
                EDKMApplicationSource.Application.CurrentUser.BO.LastFachPerson = CurrentFachPerson.BO.ID;


            //Save current data in related account
            await EDKMApplicationSource.Application.CoreBackend.WriteAccount(EDKMApplicationSource.Application.CurrentAccount);


            //Save current status for next login
            if (await EDKMApplicationSource.Application.UpdateCurrentUserFromDB())
            {
                // This branch runs only when the user record could be reloaded from the database.
                // Names rather than IDs are stored, because OnLoadDataAsync matches LastHaus and
                // LastStation by name.
                if (CurrentHaus != null)
                    EDKMApplicationSource.Application.CurrentUser.BO.LastHaus = CurrentHaus.BO.Name;

                if (CurrentStation != null)
                    EDKMApplicationSource.Application.CurrentUser.BO.LastStation = CurrentStation.BO.Name;

                await EDKMApplicationSource.Application.CoreBackend.WriteUser(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentUser);
            }

            return true;
        }


        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

        }


        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            // Each command is registered under its property name, and the getters below find it by
            // that key, so renaming one side alone makes its getter return null.
            Commands.Add(new PageCommand<Tuple<FragenBO, BewohnerBO>>(nameof(OpenFragenCommand), OnOpenFragenCommand));
            Commands.Add(new PageCommand<Guid>(nameof(ReiterCommand), OnReiterCommand));
            Commands.Add(new PageCommand<Guid>(nameof(DeleteCommand), OnDeleteCommand));

            Commands.Add(new PageCommand(nameof(FilterSettingsCommand), OnFilterSettings));

            Commands.Add(new PageCommand(nameof(BrowseFachPersonCommand), OnBrowseFachPersonCommand));
            Commands.Add(new PageCommand(nameof(ClearFachPersonCommand), OnClearFachPersonCommand));
        }


        public PageCommand<Tuple<FragenBO, BewohnerBO>> OpenFragenCommand
        {
            get
            {
                return (PageCommand<Tuple<FragenBO, BewohnerBO>>)Commands.FirstOrDefault(x => x.Key == nameof(OpenFragenCommand));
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


        public PageCommand FilterSettingsCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == nameof(FilterSettingsCommand));
            }
        }


        public PageCommand BrowseFachPersonCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == nameof(BrowseFachPersonCommand));
            }
        }


        public PageCommand ClearFachPersonCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == nameof(ClearFachPersonCommand));
            }
        }



        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            // Registered under the same text that the XxxxFS getter searches for, so the two
            // strings must match.
            FeatureStates.Add(new FeatureState("XxxxFS"));
        }


        public FeatureState XxxxFS
        {
            get
            {
                return FeatureStates.FirstOrDefault(x => x.FeatureName == "XxxxFS");
            }
        }


        #endregion Members



        public ObservableCollection<Tuple<FragenBO, BewohnerBO>> FragenList
        {
            get => _fragenList;
            protected set
            {
                // Reference comparison: assigning the same collection again raises no
                // notification.
                if (value == FragenList)
                    return;

                _fragenList = value;
                OnPropertyChanged(nameof(FragenList));
            }
        }


        public CollectionView<Tuple<FragenBO, BewohnerBO>> FilteredFragenList
        {
            get
            {
                lock (_filteredFragenList_lock)
                {
                    if (_filteredFragenList == null)
                        _filteredFragenList = new CollectionView<Tuple<FragenBO, BewohnerBO>>(FragenList);

                    return _filteredFragenList;
                }
            }
        }


        public Tuple<FragenBO, BewohnerBO> CurrentFragen
        {
            get => _currentFragen;
            set
            {
                // Ignored while Status is Loading, so a selection made during a load is dropped
                // rather than applied later.
                if (value == CurrentFragen || Status == EnumViewLogicState.Loading)
                    return;

                _currentFragen = value;
                OnPropertyChanged(nameof(CurrentFragen));
            }
        }


        public FachPersonBO CurrentFachPerson
        {
            get
            {
                return _currentFachPerson;
            }
            set
            {
                // An equal value or a loading view leaves both the field and the filter unchanged.
                if (value == CurrentFachPerson ||
                    Status == EnumViewLogicState.Loading)
                    return;

                _currentFachPerson = value;
                OnPropertyChanged(nameof(CurrentFachPerson));

                if (EDKMApplicationSource.Application == null)
                    return;

                // Not awaited, but UpdateFragenFilter contains no await, so Filter and OrderBy are
                // already set when this call returns.
                UpdateFragenFilter();
            }
        }


        public string FullTextSearch
        {
            get { return _fullTextSearch; }
            set
            {
                // String.Equals treats two nulls as equal, so setting null over null does nothing,
                // while "" over null still counts as a change and reruns the filter.
                if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
                    return;

                _fullTextSearch = value;
                OnPropertyChanged(nameof(FullTextSearch));
                UpdateFragenFilter();
            }
        }


        public bool OrderByCreation
        {
            get
            {
                return _orderByCreation;
            }
            set
            {
                if (value == OrderByCreation ||
                    Status == EnumViewLogicState.Loading)
                    return;

                _orderByCreation = value;
                OnPropertyChanged(nameof(OrderByCreation));

                // Turning this flag on clears the other two. Turning it off clears nothing, so all
                // three flags can end up false.
                if (_orderByCreation)
                {
                    OrderByZimmerNr = false;
                    OrderByLastname = false;
                }

                if (EDKMApplicationSource.Application == null)
                    return;

                UpdateFragenFilter();
            }

        }


        public bool OrderByLastname
        {
            get
            {
                return _orderByLastname;
            }
            set
            {
                if (value == OrderByLastname ||
                    Status == EnumViewLogicState.Loading)
                    return;

                _orderByLastname = value;
                OnPropertyChanged(nameof(OrderByLastname));

                // Same rule as OrderByCreation: setting true clears the other two flags, and each
                // of those setters reruns the filter when its value actually changes.
                if (_orderByLastname)
                {
                    OrderByCreation = false;
                    OrderByZimmerNr = false;
                }

                if (EDKMApplicationSource.Application == null)
                    return;

                UpdateFragenFilter();
            }

        }


        public bool OrderByZimmerNr
        {
            get
            {
                return _orderByZimmerNr;
            }
            set
            {
                if (value == OrderByZimmerNr ||
                    Status == EnumViewLogicState.Loading)
                    return;

                _orderByZimmerNr = value;
                OnPropertyChanged(nameof(OrderByZimmerNr));

                // Example: with Lastname true, setting ZimmerNr true sets the field, leaves
                // Creation alone because it is already false, and sets Lastname false. That
                // Lastname setter reruns the filter, which already sees room order, and then this
                // setter runs the filter once more.
                if (_orderByZimmerNr)
                {
                    OrderByCreation = false;
                    OrderByLastname = false;
                }

                if (EDKMApplicationSource.Application == null)
                    return;

                UpdateFragenFilter();
                // The choice is kept on the current user, where OnLoadDataAsync reads "Zimmer" to
                // restore room order.
                EDKMApplicationSource.Application.CurrentUser.BO.LastBewohnerOrder = "Zimmer";
            }

        }


        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (value == _errorMessage)
                    return;

                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }


        public string HausStationInfo
        {
            get
            {
                // Builds "house / station" text. A missing house or station is replaced by the
                // translated Global_AllHauses or Global_AllStations text, for example "A / "
                // followed by the all-stations text when only a house is set.
                var result = new StringBuilder();

                if (CurrentHaus != null)
                    result.Append(CurrentHaus.BO.Name);
                else
                    result.Append(EDKMApplicationSource.Application.GetStringTranslation("Global_AllHauses", "(all houses)"));

                result.Append(" / ");

                if (CurrentStation != null)
                    result.Append(CurrentStation.BO.Name);
                else
                    result.Append(EDKMApplicationSource.Application.GetStringTranslation("Global_AllStations", "(all stations)"));

                return result.ToString();
            }
        }


        public HausBO CurrentHaus
        {
            get => _currentHaus;
            set
            {
                if (value == CurrentHaus || Status == EnumViewLogicState.Loading)
                    return;

                _currentHaus = value;
                OnPropertyChanged(nameof(CurrentHaus));
                // HausStationInfo is derived from both house and station, so its change is raised
                // here as well.
                OnPropertyChanged(nameof(HausStationInfo));
            }
        }


        public StationBO CurrentStation
        {
            get => _currentStation;
            set
            {
                if (value == CurrentStation || Status == EnumViewLogicState.Loading)
                    return;

                _currentStation = value;
                OnPropertyChanged(nameof(CurrentStation));
                // Raised for the same reason as in CurrentHaus, because the combined text also
                // depends on the station.
                OnPropertyChanged(nameof(HausStationInfo));
            }
        }





        /// <summary>
        /// Combines a FachPerson predicate and a full-text predicate into one AND filter on
        /// FilteredFragenList, then sets a single sort key from the order flags. It has no await,
        /// so all work completes before its task is returned.
        /// </summary>
        private async Task UpdateFragenFilter()
        {
            // Create filter predicate for Medician
            Predicate<Tuple<FragenBO, BewohnerBO>> fachpersoncond;
            // Example: with a CurrentFachPerson of ID 7, only questions whose FachpersonID is 7
            // pass, and questions with no FachpersonID are excluded. With no FachPerson selected,
            // only questions without a FachpersonID pass.
            if (CurrentFachPerson != null)
                fachpersoncond = new Predicate<Tuple<FragenBO, BewohnerBO>>(b =>
                    {
                        if (b.Item1.BO.FachpersonID.HasValue == false)
                            return false;

                        return (b.Item1.BO.FachpersonID.Value == CurrentFachPerson.ID);
                    });
            else
                fachpersoncond = new Predicate<Tuple<FragenBO, BewohnerBO>>(b => (b.Item1.BO.FachpersonID.HasValue == false));


            //Create FullTextSearch filter
            var fulltextsearch = FullTextSearch?.ToLower();
            Predicate<Tuple<FragenBO, BewohnerBO>> fulltextcond;

            // A null or empty search accepts every entry. Otherwise the search text is lowered
            // once and matched as a substring, so "HUB" becomes "hub" and matches a Nachname of
            // "Huber".
            if (String.IsNullOrEmpty(FullTextSearch))
                fulltextcond = new Predicate<Tuple<FragenBO, BewohnerBO>>(b => true);
            else
                fulltextcond = new Predicate<Tuple<FragenBO, BewohnerBO>>(fr =>
                {
                    // Fields are tried in order: question text, answer, FachPersonName, Vorname,
                    // Nachname and Zimmer. The first hit returns true, and empty fields are
                    // skipped instead of being lowered.
                    if (!String.IsNullOrEmpty(fr.Item1.BO.Fragen) &&
                        fr.Item1.BO.Fragen.ToLower().Contains(fulltextsearch))
                        return true;

                    if (!String.IsNullOrEmpty(fr.Item1.BO.Antwort) &&
                        fr.Item1.BO.Antwort.ToLower().Contains(fulltextsearch))
                        return true;

                    var fachpersonname = fr.Item1.FachPersonName;

                    if (!String.IsNullOrEmpty(fachpersonname) &&
                        fachpersonname.ToLower().Contains(fulltextsearch))
                        return true;

                    if (!String.IsNullOrEmpty(fr.Item2.BO.Vorname) &&
                        fr.Item2.BO.Vorname.ToLower().Contains(fulltextsearch))
                        return true;

                    if (!String.IsNullOrEmpty(fr.Item2.BO.Nachname) &&
                        fr.Item2.BO.Nachname.ToLower().Contains(fulltextsearch))
                        return true;

                    if (!String.IsNullOrEmpty(fr.Item2.BO.Zimmer) &&
                        fr.Item2.BO.Zimmer.ToLower().Contains(fulltextsearch))
                        return true;

                    return false;
                });


            // An entry is shown only when it passes both the FachPerson condition and the search
            // condition.
            FilteredFragenList.Filter = new Predicate<Tuple<FragenBO, BewohnerBO>>(fr => fachpersoncond(fr) && fulltextcond(fr));
            // Cleared first, so when no order flag is set the view is left without a sort key from
            // an earlier call.
            FilteredFragenList.OrderBy = null;

            // Keys are strings. Last-name order appends creation ticks as text, so questions of
            // one resident follow each other by creation time. Room order joins Zimmer and
            // Nachname, so rooms compare as text: "12Huber" sorts before "3Meier".
            if (OrderByLastname)
                FilteredFragenList.OrderBy = new Func<Tuple<FragenBO, BewohnerBO>, IComparable>(b => b.Item2.BO.Nachname + b.Item1.BO.CreatedOn.Value.Ticks.ToString());
            else if (OrderByZimmerNr)
                FilteredFragenList.OrderBy = new Func<Tuple<FragenBO, BewohnerBO>, IComparable>(b => b.Item2.BO.Zimmer + b.Item2.BO.Nachname);
            else if (OrderByCreation)
                FilteredFragenList.OrderBy = new Func<Tuple<FragenBO, BewohnerBO>, IComparable>(b => b.Item1.BO.CreatedOn.Value);
        }


        /// <summary>
        /// Edits a clone in a dialog so that cancelling leaves the listed entry untouched.
        /// Confirmed edits are merged into the original and saved.
        /// </summary>
        private async void OnOpenFragenCommand(Tuple<FragenBO, BewohnerBO> fragen)
        {
            if (fragen == null)
                return;

            //Use a new object based on a clone of the original data for inline editing
            var frgcopy = new FragenBO(fragen.Item1.BO.Clone(), null);

            // A question with no done date gets the current time pre-filled in the copy; an
            // existing date is kept.
            if (frgcopy.BO.ErledigtDatum == null)
                frgcopy.BO.ErledigtDatum = DateTimeOffset.Now;

            var args = new OpenFragenAntwortArgs(frgcopy);
            await RequestViewAction(args);
            // Only a confirmed dialog merges the copy back; on cancel the clone is simply
            // discarded.
            if (args.Done)
            {
                fragen.Item1.BO.Merge(args.Fragen.BO);
                // SaveDataAsync leads to OnSaveDataAsync, which writes each entry flagged
                // IsChanged.
                await SaveDataAsync();
            }
            // Runs on both paths so command states are recomputed after the dialog closes.
            EnableDisable();
        }


        private async void OnReiterCommand(Guid id)
        {
            // Looked up by the GlobalID passed from the row; an unknown id does nothing.
            var frgs = FragenList.FirstOrDefault(x => x.Item1.GlobalID == id);
            if (frgs == null)
                return;

            // The dialog starts from the current ReiterTypID. A chosen result with a value sets
            // it, and a chosen result without one asks whether to clear it.
            var args = new BrowseReiterTypArgs(frgs.Item1.BO.ReiterTypID);
            await RequestViewAction(args);
            if (args.Chosen)
            {
                if (args.ReiterTypID.HasValue)
                {
                    //Use a special method for normalizing the link globalid for safe serialization
                    var serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(frgs.Item1.GlobalID, frgs.Item1.GlobalID);

                    // Written at once with the serial group ID obtained above, instead of waiting
                    // for OnSaveDataAsync.
                    frgs.Item1.BO.ReiterTypID = args.ReiterTypID;
                    var result = await EDKMApplicationSource.Application.CoreBackend.WriteFragen(
                                                 EDKMApplicationSource.Application.CurrentAccount,
                                                 EDKMApplicationSource.Application.CurrentMandant,
                                                 frgs.Item1,
                                                 serialgroupid);
                    if (result == null || result.HasError)
                        return;

                    // The copy returned by the backend is merged back so that values set by the
                    // server show on the listed entry.
                    frgs.Item1.BO.Merge(result.Payload.BO);
                    return;
                }
                else
                {
                    // Nothing to clear when no Reiter is set, so the confirmation is not shown.
                    if (frgs.Item1.BO.ReiterTypID == null)
                        return;

                    var msgresult = await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), String.Empty, MessageButton.YesNo);
                    if (msgresult != MessageResult.Yes)
                        return;

                    //Use a special method for normalizing the link globalid for safe serialization
                    var serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(frgs.Item1.GlobalID, frgs.Item1.GlobalID);

                    frgs.Item1.BO.ReiterTypID = null;
                    var result = await EDKMApplicationSource.Application.CoreBackend.WriteFragen(
                                                 EDKMApplicationSource.Application.CurrentAccount,
                                                 EDKMApplicationSource.Application.CurrentMandant,
                                                 frgs.Item1,
                                                 serialgroupid);
                    if (result == null || result.HasError)
                        return;

                    frgs.Item1.BO.Merge(result.Payload.BO);
                    return;
                }
            }
        }


        private async void OnDeleteCommand(Guid id)
        {
            var frgs = FragenList.FirstOrDefault(x => x.Item1.GlobalID == id);
            if (frgs == null)
                return;

            var args = new BrowseLoschBemerkungArgs(string.Empty);
            await RequestViewAction(args);
            if (args.Chosen)
            {
                // Soft delete: the record is written with IsActive false and a remark instead of
                // being removed on the server.
                frgs.Item1.BO.IsActive = false;
                frgs.Item1.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                frgs.Item1.BO.ModifiedOn = DateTime.Now;
                // The remark is the local time in general date/time format, the user's Kuerzel2
                // and the entered text, separated by spaces.
                frgs.Item1.BO.LoschBemerkung = String.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);


                //Use a special method for normalizing the link globalid for safe serialization
                var serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(frgs.Item1.GlobalID, frgs.Item1.GlobalID);

                var result = await EDKMApplicationSource.Application.CoreBackend.WriteFragen(
                                             EDKMApplicationSource.Application.CurrentAccount,
                                             EDKMApplicationSource.Application.CurrentMandant,
                                             frgs.Item1,
                                             serialgroupid);
                // The entry leaves the list only after the backend accepted the write; on failure
                // it stays listed.
                if (result == null || result.HasError)
                    return;

                FragenList.Remove(frgs);
                EnableDisable();
            }
        }


        private async void OnBrowseFachPersonCommand()
        {
            var args = new BrowseSearchItemArgs();
            args.Caption = EDKMApplicationSource.Application.GetStringTranslation("Global_BrowseFachPersonCaption", "Medician");
            // Each column is given as header text, property path and width.
            args.Columns = new (string, string, int)[] {
                    (EDKMApplicationSource.Application.GetStringTranslation("Global_LastName", "Lastname"), "BO.Name", 100),
                    (EDKMApplicationSource.Application.GetStringTranslation("Global_FirstName", "Firstname"), "BO.Vorname", 100)
                };

            // Turns a row into its FachPerson ID for SelectedItemID; rows that are not
            // FachPersonBO give null.
            args.KeySelector = (x) => (x is FachPersonBO) ? (int?)((FachPersonBO)x).BO.ID : null;

            args.EmptyItemCreator = () => new FachPersonBO(new FachPersonDefBO() { Name = "...", Vorname = "..." });

            // Called with the search text and a maximum count. Results are sorted by Name and
            // Vorname joined with "_", and null is returned when the search reports an error.
            args.ListLoader = async (searchtext, maxcnt) =>
            {
                var list = await EDKMApplicationSource.Application.CoreBackend.SearchFachPerson(
                                            EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant,
                                            searchtext,
                                            true,
                                            maxcnt);

                if (list.HasError)
                    return null;

                return list.Payload.OrderBy(x => x.BO.Name + "_" + x.BO.Vorname).Cast<object>().ToList();
            };

            await RequestViewAction(args);
            if (args.Chosen)
            {
                // A selection that converts to no ID, or an ID not found in FachPersonCache,
                // clears CurrentFachPerson. The list then shows only questions without a
                // FachPerson.
                var id = args.SelectedItemID.ConvertToInt();

                if (id != null)
                {
                    EDKMApplicationSource.Application.FachPersonCache.TryGetData(id.Value, out FachPersonBO cfp);
                    if (cfp != null)
                    {
                        CurrentFachPerson = cfp;
                    }
                    else
                        CurrentFachPerson = null;
                }
                else
                    CurrentFachPerson = null;
            }

            EnableDisable();
        }


        private void OnClearFachPersonCommand()
        {
            // Clearing does not show all questions; through the setter the filter switches to
            // questions with no FachpersonID.
            CurrentFachPerson = null;
            EnableDisable();
        }


        private async void OnFilterSettings()
        {
            var args = new FragenAntwortenFilterSettingsArgs();
            args.HausID = CurrentHaus.ID;
            args.StationID = CurrentStation.ID;
            // Order is coded 1 for last name, 2 for room and 3 for creation; 3 is also sent when
            // no flag is set.
            args.OrderBy = OrderByLastname ? 1 : (OrderByZimmerNr ? 2 : 3);
            args.Choosen = false;

            await RequestViewAction(args);

            if (args.Choosen)
            {
                // Looked up in the full caches, not only among active items; an ID that is not
                // found sets null.
                CurrentHaus = EDKMApplicationSource.Application.HausCache.FirstOrDefault(x => x.ID == args.HausID);
                CurrentStation = EDKMApplicationSource.Application.StationCache.FirstOrDefault(x => x.ID == args.StationID);
                // For codes 1 to 3, applying all three flags in this order leaves only the chosen
                // one true. For example, OrderBy 2 sets Lastname false, ZimmerNr true and Creation
                // false.
                OrderByLastname = args.OrderBy == 1;
                OrderByZimmerNr = args.OrderBy == 2;
                OrderByCreation = args.OrderBy == 3;

                // Needed because the house and station setters only raise notifications and do not
                // reload the list themselves.
                await RefreshDataAsync();
            }
        }



        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = false; //This view never relates to other views

            // Opening and filter settings are blocked while loading or while a long action such as
            // the background refresh runs.
            OpenFragenCommand.Enabled = !AsyncLoadingInProgress && !LongActionInProgress;
            FilterSettingsCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress;

            // FachPerson selection is blocked during loading and saving, since changing it
            // rebuilds the filter.
            BrowseFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress;
            ClearFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress;

            // Reiter and delete depend on the user's rights for this view and are always off in
            // emergency mode.
            ReiterCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !EDKMApplicationSource.Application.EmergencyMode;
            DeleteCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;

            // Each entry carries its own flags copied from the commands, so the buttons on every
            // row follow the current command state.
            foreach (var item in FragenList)
            {
                item.Item1.ReiterEnabled = ReiterCommand.Enabled;
                item.Item1.DeleteEnabled = DeleteCommand.Enabled;
            }
        }
    }
}
