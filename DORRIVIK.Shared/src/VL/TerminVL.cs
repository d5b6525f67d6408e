/*
 * Shows the TerminBO entries for the "BewohnerID" parameter in three ways: as a week grid, as a
 * single-day view and as a full-text-filtered list. It also runs the add, open, edit, Reiter and
 * delete actions against the backend. OnLoadDataAsync and RefreshTermins fill TerminList from
 * LoadTerminList. Every view is a CollectionView built over that one list, so UpdateFilter only
 * replaces filters and sort keys, then has ReloadMoreDaysItems rebuild separate adapter lists for
 * entries that span several days. Changes to MondayDate, TodayDate or FullTextSearch lead to
 * UpdateFilter, and OnEnableDisable copies command rights onto the items after each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Net.Http;
using System.Net.Http.Headers;

namespace DORRIVIK.Shared.VL
{
    public class TerminVL : EDKMViewLogicBase
    {
        /// <summary>
        /// Parsed from the "BewohnerID" parameter on load and on refresh. It becomes 0 when the
        /// parameter is not an integer, because int.TryParse writes 0 on failure. LoadTerminList
        /// and OnAddCommand use it, and the BewohnerID override returns it.
        /// </summary>
        public int _bewohnerid;
        /// <summary>
        /// Views over TerminList, created on first read. There is one full-text view, one view per
        /// weekday of the shown week and one for TodayDate; UpdateFilter sets the filter and order
        /// of each.
        /// </summary>
        private CollectionView<TerminBO> _filteredTerminList;
        private CollectionView<TerminBO> _mondayTerminList;
        private CollectionView<TerminBO> _tuesdayTerminList;
        private CollectionView<TerminBO> _wednesdayTerminList;
        private CollectionView<TerminBO> _thursdayTerminList;
        private CollectionView<TerminBO> _fridayTerminList;
        private CollectionView<TerminBO> _saturdayTerminList;
        private CollectionView<TerminBO> _sundayTerminList;
        private CollectionView<TerminBO> _todayTerminList;
        /// <summary>
        /// Lists of TerminAdapter objects for entries that span several days. ReloadMoreDaysItems
        /// rebuilds them from scratch on every UpdateFilter. They are not views over TerminList, so
        /// a change to TerminList reaches them only through the next rebuild.
        /// </summary>
        private ObservableCollection<TerminAdapter> _mondayMDTerminList;
        private ObservableCollection<TerminAdapter> _tuesdayMDTerminList;
        private ObservableCollection<TerminAdapter> _wednesdayMDTerminList;
        private ObservableCollection<TerminAdapter> _thursdayMDTerminList;
        private ObservableCollection<TerminAdapter> _fridayMDTerminList;
        private ObservableCollection<TerminAdapter> _saturdayMDTerminList;
        private ObservableCollection<TerminAdapter> _sundayMDTerminList;
        private ObservableCollection<TerminAdapter> _todayMDTerminList;
        /// <summary>
        /// The single source list behind every view. Both LoadTerminList and the SyncList comparer
        /// in RefreshTermins order it descending by TerminVon.
        /// </summary>
        public ObservableCollection<TerminBO> _terminList = new ObservableCollection<TerminBO>();
        /// <summary>
        /// Each lazy getter has its own lock object, so creating one view never waits on another.
        /// Two threads reading the same getter at once still get one shared instance.
        /// </summary>
        private object _filteredTerminList_lock = new object();
        private object _mondayTerminList_lock = new object();
        private object _tuesdayTerminList_lock = new object();
        private object _wednesdayTerminList_lock = new object();
        private object _thursdayTerminList_lock = new object();
        private object _fridayTerminList_lock = new object();
        private object _saturdayTerminList_lock = new object();
        private object _sundayTerminList_lock = new object();
        private object _todayTerminList_lock = new object();
        private object _mondayMDTerminList_lock = new object();
        private object _tuesdayMDTerminList_lock = new object();
        private object _wednesdayMDTerminList_lock = new object();
        private object _thursdayMDTerminList_lock = new object();
        private object _fridayMDTerminList_lock = new object();
        private object _saturdayMDTerminList_lock = new object();
        private object _sundayMDTerminList_lock = new object();
        private object _todayMDTerminList_lock = new object();
        /// <summary>
        /// Saved with the view state. The setter ignores changes while Status is Loading.
        /// </summary>
        [ViewLogicState]
        private string _fullTextSearch = string.Empty;
        /// <summary>
        /// Backing field of CurrentTERMIN. Writing it directly skips the change notification.
        /// </summary>
        public TerminBO _currentTERMIN;
        /// <summary>
        /// Within this class it is set only through GetMondayDate or moved by exactly seven days,
        /// so it stays on a Monday. The weekday filters and captions add 0 to 6 days to it.
        /// </summary>
        [ViewLogicState]
        private DateTime _mondayDate;
        /// <summary>
        /// The day of the single-day view; unlike MondayDate it can be any weekday. The day
        /// commands move the week along whenever this leaves the shown week.
        /// </summary>
        [ViewLogicState]
        private DateTime _todayDate;
        /// <summary>
        /// Writes the field directly, so no change notification or filter refresh runs before any
        /// data is loaded.
        /// </summary>
        public TerminVL()
        {
            _mondayDate = GetMondayDate(DateTime.Today);
        }
        /// <summary>
        /// Also used as the key for the current user's access rights in OnEnableDisable.
        /// </summary>
        protected override string ViewID
        {
            get { return "TERMIN"; }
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
                return EnumDokumentKategorie.Termine;
            }
        }
        /// <summary>
        /// Any change to the local list of TerminBO reloads the whole list from the backend as a
        /// long action, instead of patching single items.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
            if (t == typeof(TerminBO))
            {
                LongActionAsync(RefreshTermins);
            }
        }
        /// <summary>
        /// Applies one changed TerminBO to the entry with the same GlobalID. An entry that is not
        /// in TerminList is ignored here.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
            if (BO == null) return;
            if (BO.GetType() == typeof(TerminBO))
            {
                var changed = BO as TerminBO;
                var localitem = TerminList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                if (localitem != null)
                {
                    localitem.BO.Merge(changed.BO);
                    // The removal follows the merge, so an entry whose merged state is inactive
                    // drops out of every view built over TerminList.
                    if (!localitem.BO.IsActive)
                    {
                        TerminList.Remove(localitem);
                    }
                }
            }
        }
        /// <summary>
        /// Loads TerminList fresh, sets the week to the current one and the day to today. Only the
        /// seven weekday views are paused around the reload; FilteredTerminList and TodayTerminList
        /// are not.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();
            MondayTerminList.PauseSourceSync();
            TuesdayTerminList.PauseSourceSync();
            WednesdayTerminList.PauseSourceSync();
            ThursdayTerminList.PauseSourceSync();
            FridayTerminList.PauseSourceSync();
            SaturdayTerminList.PauseSourceSync();
            SundayTerminList.PauseSourceSync();
            // "0" is the default registered in OnInitializeParameters; a non-numeric value also
            // gives 0.
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            TerminList.Clear();
            // A null result, from a missing or failed response, leaves TerminList empty.
            foreach (var item in await LoadTerminList(_bewohnerid) ?? new List<TerminBO>())
                TerminList.Add(item);
            // Changing these two can also schedule delayed or queued UpdateFilter runs. The direct
            // UpdateFilter call below refreshes the views at once in any case.
            MondayDate = GetMondayDate(DateTime.Today);
            TodayDate = DateTime.Today;
            UpdateFilter();
            MondayTerminList.ResumeSourceSync();
            TuesdayTerminList.ResumeSourceSync();
            WednesdayTerminList.ResumeSourceSync();
            ThursdayTerminList.ResumeSourceSync();
            FridayTerminList.ResumeSourceSync();
            SaturdayTerminList.ResumeSourceSync();
            SundayTerminList.ResumeSourceSync();
        }
        /// <summary>
        /// Unlike OnLoadDataAsync, this keeps MondayDate, TodayDate and the search text, and merges
        /// new data into the existing list, so the shown week and a still-present selection remain.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            await RefreshTermins();
            UpdateFilter();
        }
        /// <summary>
        /// Returns the continuation rather than the load task, so awaiting it in OnRefreshDataAsync
        /// waits until TerminList itself has been updated.
        /// </summary>
        protected Task RefreshTermins()
        {
            // The continuation runs on the UI scheduler because it changes TerminList, which the
            // views are bound to. If the load faults or returns null, the list is left as it is.
            return LoadTerminList(_bewohnerid).ContinueWith(t =>
            {
                /* aktuelles Item merken */
                TerminBO tmpitem = CurrentTERMIN;
                if (t.IsFaulted || t.Result == null) return;
                // SyncList gets GlobalID as the key and a merge step that copies the server BO
                // only when its ModifiedOn is newer, so an entry with an equal or later local
                // stamp is kept. The comparer returns -1 when item1 starts later, giving the same
                // newest-first order as LoadTerminList.
                var newitems = t.Result;
                /* Neue Termins einfuegen - vorhandene Termins updaten */
                TerminList.SyncList(newitems,x => x.GlobalID,
                    (target,source) => { if (target.BO.ModifiedOn < source.BO.ModifiedOn) target.BO.Merge(source.BO); },
                    (item1,item2) => { return item1.BO.TerminVon > item2.BO.TerminVon ? -1 : item1.BO.TerminVon < item2.BO.TerminVon ? 1 : 0; });
                /* Wenn aktuelles Element nicht mehr in der Liste - anderes waehlen */
                if (tmpitem != null && TerminList.FirstOrDefault(x => x == tmpitem) == null)
                    CurrentTERMIN = TerminList.FirstOrDefault();
            },EDKMApplicationSource.Application.UITaskScheduler);
        }
        /// <summary>
        /// Asks the backend for the entries of one BewohnerID. Returns null when there is no
        /// response or HasError is set; otherwise returns a new list sorted descending by
        /// TerminVon.
        /// </summary>
        public async Task<List<TerminBO>> LoadTerminList(int bewohnerid)
        {
            var newItem = await EDKMApplicationSource.Application.CoreBackend.GetTerminList(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, bewohnerid, true);
            if (newItem == null || newItem.HasError) return null;
            return new List<TerminBO>(newItem.Payload.OrderByDescending(x => x.BO.TerminVon));
        }
        /// <summary>
        /// Stores only the GlobalID, not the object, so OnLoadState has to find the entry again in
        /// TerminList.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
            if (CurrentTERMIN != null)
                storage.Set("CurrentItem", CurrentTERMIN.GlobalID);
        }
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
            // If no entry with the saved GlobalID is in TerminList at this point, CurrentTERMIN
            // becomes null.
            CurrentTERMIN = TerminList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));
        }
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            // The default ensures that OnLoadDataAsync and OnRefreshDataAsync find a value under
            // this key to parse.
            Parameters.Add("BewohnerID", "0");
        }
        protected override void OnInitializeCommands()
        {
            // The keys registered here must match the strings the command getters search for; a
            // getter whose key is missing returns null. The Guid commands receive the GlobalID of
            // the entry to act on.
            base.OnInitializeCommands();
            Commands.Add(new PageCommand("AddCommand",OnAddCommand));
            Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
            Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
            Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
            Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
            Commands.Add(new PageCommand("LeftCommand",OnLeftCommand));
            Commands.Add(new PageCommand("RightCommand",OnRightCommand));
            Commands.Add(new PageCommand("ThisWeekCommand",OnThisWeekCommand));
            Commands.Add(new PageCommand("MinusDayCommand",OnMinusDayCommand));
            Commands.Add(new PageCommand("PlusDayCommand",OnPlusDayCommand));
            Commands.Add(new PageCommand("TodayCommand",OnTodayCommand));
        }
        /// <summary>
        /// Each command getter scans Commands on every read and casts the first entry with the
        /// matching key.
        /// </summary>
        public PageCommand AddCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand"); }
        }
        public PageCommand<Guid> OpenCommand
        {
            get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenCommand"); }
        }
        public PageCommand<Guid> EditCommand
        {
            get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditCommand"); }
        }
        public PageCommand<Guid> ReiterCommand
        {
            get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "ReiterCommand"); }
        }
        public PageCommand<Guid> DeleteCommand
        {
            get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand"); }
        }
        public PageCommand LeftCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "LeftCommand"); }
        }
        public PageCommand RightCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "RightCommand"); }
        }
        public PageCommand ThisWeekCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "ThisWeekCommand"); }
        }
        public PageCommand MinusDayCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "MinusDayCommand"); }
        }
        public PageCommand PlusDayCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "PlusDayCommand"); }
        }
        public PageCommand TodayCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "TodayCommand"); }
        }
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
        }
        public FeatureState ImportNewMediaFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS"); }
        }
        /// <summary>
        /// The setter is protected and raises a change only for a different instance. Views already
        /// created were built with the instance that was current when they were created.
        /// </summary>
        public ObservableCollection<TerminBO> TerminList
        {
            get { return _terminList; }
            protected set
            {
                if (_terminList != value)
                {
                    _terminList = value;
                    OnPropertyChanged("TerminList");
                }
            }
        }
        /// <summary>
        /// Built on first read over TerminList; it gets its filter and order only in UpdateFilter.
        /// </summary>
        public CollectionView<TerminBO> FilteredTerminList
        {
            get
            {
                lock (_filteredTerminList_lock)
                {
                    if (_filteredTerminList == null) _filteredTerminList = new CollectionView<TerminBO>(TerminList);
                    return _filteredTerminList;
                }
            }
        }
        /// <summary>
        /// The weekday and today getters follow the same lazy, locked pattern and differ only in
        /// their field and lock.
        /// </summary>
        public CollectionView<TerminBO> MondayTerminList
        {
            get
            {
                lock (_mondayTerminList_lock)
                {
                    if (_mondayTerminList == null) _mondayTerminList = new CollectionView<TerminBO>(TerminList);
                    return _mondayTerminList;
                }
            }
        }
        public CollectionView<TerminBO> TuesdayTerminList
        {
            get
            {
                lock (_tuesdayTerminList_lock)
                {
                    if (_tuesdayTerminList == null) _tuesdayTerminList = new CollectionView<TerminBO>(TerminList);
                    return _tuesdayTerminList;
                }
            }
        }
        public CollectionView<TerminBO> WednesdayTerminList
        {
            get
            {
                lock (_wednesdayTerminList_lock)
                {
                    if (_wednesdayTerminList == null) _wednesdayTerminList = new CollectionView<TerminBO>(TerminList);
                    return _wednesdayTerminList;
                }
            }
        }
        public CollectionView<TerminBO> ThursdayTerminList
        {
            get
            {
                lock (_thursdayTerminList_lock)
                {
                    if (_thursdayTerminList == null) _thursdayTerminList = new CollectionView<TerminBO>(TerminList);
                    return _thursdayTerminList;
                }
            }
        }
        public CollectionView<TerminBO> FridayTerminList
        {
            get
            {
                lock (_fridayTerminList_lock)
                {
                    if (_fridayTerminList == null) _fridayTerminList = new CollectionView<TerminBO>(TerminList);
                    return _fridayTerminList;
                }
            }
        }
        public CollectionView<TerminBO> SaturdayTerminList
        {
            get
            {
                lock (_saturdayTerminList_lock)
                {
                    if (_saturdayTerminList == null) _saturdayTerminList = new CollectionView<TerminBO>(TerminList);
                    return _saturdayTerminList;
                }
            }
        }
        public CollectionView<TerminBO> SundayTerminList
        {
            get
            {
                lock (_sundayTerminList_lock)
                {
                    if (_sundayTerminList == null) _sundayTerminList = new CollectionView<TerminBO>(TerminList);
                    return _sundayTerminList;
                }
            }
        }
        public CollectionView<TerminBO> TodayTerminList
        {
            get
            {
                lock (_todayTerminList_lock)
                {
                    if (_todayTerminList == null) _todayTerminList = new CollectionView<TerminBO>(TerminList);
                    return _todayTerminList;
                }
            }
        }
        /// <summary>
        /// The multi-day lists are plain ObservableCollections, filled only by ReloadMoreDaysItems.
        /// </summary>
        public ObservableCollection<TerminAdapter> MondayMDTerminList
        {
            get
            {
                lock (_mondayMDTerminList_lock)
                {
                    if (_mondayMDTerminList == null) _mondayMDTerminList = new ObservableCollection<TerminAdapter>();
                    return _mondayMDTerminList;
                }
            }
        }
        public ObservableCollection<TerminAdapter> TuesdayMDTerminList
        {
            get
            {
                lock (_tuesdayMDTerminList_lock)
                {
                    if (_tuesdayMDTerminList == null) _tuesdayMDTerminList = new ObservableCollection<TerminAdapter>();
                    return _tuesdayMDTerminList;
                }
            }
        }
        public ObservableCollection<TerminAdapter> WednesdayMDTerminList
        {
            get
            {
                lock (_wednesdayMDTerminList_lock)
                {
                    if (_wednesdayMDTerminList == null) _wednesdayMDTerminList = new ObservableCollection<TerminAdapter>();
                    return _wednesdayMDTerminList;
                }
            }
        }
        public ObservableCollection<TerminAdapter> ThursdayMDTerminList
        {
            get
            {
                lock (_thursdayMDTerminList_lock)
                {
                    if (_thursdayMDTerminList == null) _thursdayMDTerminList = new ObservableCollection<TerminAdapter>();
                    return _thursdayMDTerminList;
                }
            }
        }
        public ObservableCollection<TerminAdapter> FridayMDTerminList
        {
            get
            {
                lock (_fridayMDTerminList_lock)
                {
                    if (_fridayMDTerminList == null) _fridayMDTerminList = new ObservableCollection<TerminAdapter>();
                    return _fridayMDTerminList;
                }
            }
        }
        public ObservableCollection<TerminAdapter> SaturdayMDTerminList
        {
            get
            {
                lock (_saturdayMDTerminList_lock)
                {
                    if (_saturdayMDTerminList == null) _saturdayMDTerminList = new ObservableCollection<TerminAdapter>();
                    return _saturdayMDTerminList;
                }
            }
        }
        public ObservableCollection<TerminAdapter> SundayMDTerminList
        {
            get
            {
                lock (_sundayMDTerminList_lock)
                {
                    if (_sundayMDTerminList == null) _sundayMDTerminList = new ObservableCollection<TerminAdapter>();
                    return _sundayMDTerminList;
                }
            }
        }
        public ObservableCollection<TerminAdapter> TodayMDTerminList
        {
            get
            {
                lock (_todayMDTerminList_lock)
                {
                    if (_todayMDTerminList == null) _todayMDTerminList = new ObservableCollection<TerminAdapter>();
                    return _todayMDTerminList;
                }
            }
        }
        /// <summary>
        /// A new value refreshes every view at once through UpdateFilter. A value equal to the
        /// current one, or any value set while Status is Loading, is dropped without notification.
        /// </summary>
        public string FullTextSearch
        {
            get
            {
                return _fullTextSearch;
            }
            set
            {
                if (string.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
                    return;
                _fullTextSearch = value;
                OnPropertyChanged("FullTextSearch");
                UpdateFilter();
            }
        }
        /// <summary>
        /// Compared by reference; assigning the same object again raises no notification.
        /// </summary>
        public TerminBO CurrentTERMIN
        {
            get
            {
                return _currentTERMIN;
            }
            set
            {
                if (value != CurrentTERMIN)
                {
                    _currentTERMIN = value;
                    OnPropertyChanged("CurrentTERMIN");
                }
            }
        }
        /// <summary>
        /// Each change raises MondayDate, and with it the captions, at once. It then starts a long
        /// action, runs UpdateFilter on the UI scheduler after 200 ms, and finishes the long
        /// action. Several quick week steps each schedule their own refresh, but each reads
        /// MondayDate when it runs, so they all show the latest week.
        /// </summary>
        public DateTime MondayDate
        {
            get
            {
                return _mondayDate;
            }
            set
            {
                if (MondayDate == value) return;
                _mondayDate = value;
                OnPropertyChanged("MondayDate");
                StartLongAction();
                Task.Delay(200).ContinueWith(t => { 
                    Task.Factory.StartNew(() =>
                    {
                        // FinishLongAction is chained with ContinueWith without options, so it
                        // runs even when UpdateFilter throws, keeping every StartLongAction
                        // matched.
                        UpdateFilter();
                    },CancellationToken.None,TaskCreationOptions.None,EDKMApplicationSource.Application.UITaskScheduler).ContinueWith(t2 => { FinishLongAction(); },EDKMApplicationSource.Application.UITaskScheduler); ;
                });
            }
        }
        /// <summary>
        /// Any change queues UpdateFilter on the UI scheduler at once, without the 200 ms delay or
        /// the long action that MondayDate uses.
        /// </summary>
        public DateTime TodayDate
        {
            get
            {
                return _todayDate;
            }
            set
            {
                if (TodayDate == value) return;
                _todayDate = value;
                OnPropertyChanged("TodayDate");
                Task.Factory.StartNew(() =>
                {
                    UpdateFilter();
                },CancellationToken.None,TaskCreationOptions.None,EDKMApplicationSource.Application.UITaskScheduler);
            }
        }
        /// <summary>
        /// The captions are computed from MondayDate and TodayDate, so they are raised with them
        /// (also when a restored state tells of the dates), before the delayed filter refresh finishes.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "MondayDate")
            {
                OnPropertyChanged("MondayCaption");
                OnPropertyChanged("TuesdayCaption");
                OnPropertyChanged("WednesdayCaption");
                OnPropertyChanged("ThursdayCaption");
                OnPropertyChanged("FridayCaption");
                OnPropertyChanged("SaturdayCaption");
                OnPropertyChanged("SundayCaption");
                OnPropertyChanged("WeekCaption");
            }
            else if (propertyName == "TodayDate")
                OnPropertyChanged("DayCaption");
        }
        public string MondayCaption
        {
            get
            {
                return FormatCaption(MondayDate);
            }
        }
        public string TuesdayCaption
        {
            get
            {
                return FormatCaption(MondayDate.AddDays(1.0));
            }
        }
        public string WednesdayCaption
        {
            get
            {
                return FormatCaption(MondayDate.AddDays(2.0));
            }
        }
        public string ThursdayCaption
        {
            get
            {
                return FormatCaption(MondayDate.AddDays(3.0));
            }
        }
        public string FridayCaption
        {
            get
            {
                return FormatCaption(MondayDate.AddDays(4.0));
            }
        }
        public string SaturdayCaption
        {
            get
            {
                return FormatCaption(MondayDate.AddDays(5.0));
            }
        }
        public string SundayCaption
        {
            get
            {
                return FormatCaption(MondayDate.AddDays(6.0));
            }
        }
        /// <summary>
        /// Short dates of MondayDate and of MondayDate plus six days, joined by a dash.
        /// </summary>
        public string WeekCaption
        {
            get
            {
                return string.Format("{0:d} - {1:d}", MondayDate, MondayDate.AddDays(6.0));
            }
        }
        public string DayCaption
        {
            get
            {
                // Short date of TodayDate in the current culture.
                return string.Format("{0:d}", TodayDate);
            }
        }
        /// <summary>
        /// Uses the current culture's abbreviated day name followed by its short date; the weekday
        /// captions pass MondayDate plus 0 to 6 days.
        /// </summary>
        public string FormatCaption(DateTime date)
        {
            return string.Format("{0:ddd} {0:d}", date);
        }
        /// <summary>
        /// Builds one full-text predicate and applies it to every view. Each daily view keeps only
        /// entries that start and end on the one calendar day it shows; entries spanning days are
        /// left to ReloadMoreDaysItems. The filters read MondayDate and TodayDate when they are
        /// evaluated, not when they are built.
        /// </summary>
        private void UpdateFilter()
        {
            // Lowercased once here and matched with Contains against lowercased fields, so case is
            // ignored: "abc" matches a field "xABCy".
            var fulltextsearch = FullTextSearch?.ToLower();
            Predicate<TerminBO> fulltextcond;
            // A null or empty search gives a predicate that passes every entry.
            if (string.IsNullOrEmpty(FullTextSearch))
            {
                fulltextcond = b =>
                {
                    return true;
                };
            }
            else
            {
                // Checks TerminKatName, MitarbeiterInfo, FachPersonInfo, RaumGeratInfo and
                // BO.Bemerkung in turn and stops at the first hit. Null or empty fields are
                // skipped.
                fulltextcond = b =>
                {
                    if (!string.IsNullOrEmpty(b.TerminKatName) && b.TerminKatName.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(b.MitarbeiterInfo) && b.MitarbeiterInfo.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(b.FachPersonInfo) && b.FachPersonInfo.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(b.RaumGeratInfo) && b.RaumGeratInfo.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(b.BO.Bemerkung) && b.BO.Bemerkung.ToLower().Contains(fulltextsearch))
                    {
                        return true;
                    }
                    return false;
                };
            }
            // All nine views are paused before any filter or order changes and resumed only after
            // all of them are set.
            FilteredTerminList.PauseSourceSync();
            MondayTerminList.PauseSourceSync();
            TuesdayTerminList.PauseSourceSync();
            WednesdayTerminList.PauseSourceSync();
            ThursdayTerminList.PauseSourceSync();
            FridayTerminList.PauseSourceSync();
            SaturdayTerminList.PauseSourceSync();
            SundayTerminList.PauseSourceSync();
            TodayTerminList.PauseSourceSync();
            // The full-text view keeps entries of every date, single-day and multi-day alike,
            // ordered by TerminVonDate with Reverse set.
            FilteredTerminList.Filter = b => { return fulltextcond(b);};
            FilteredTerminList.OrderBy = b => { return b.TerminVonDate; };
            FilteredTerminList.Reverse = true;
            // Example: an entry from 09:00 to 10:00 on MondayDate plus 2 passes only the Wednesday
            // filter. An entry running from that day into the next fails every daily filter,
            // because its start and end dates differ.
            MondayTerminList.Filter = b => { if (b.TerminVon.Date == MondayDate) { if (b.TerminVon.Date == b.TerminBis.Date) { return fulltextcond(b); } } return false; };
            MondayTerminList.OrderBy = b => { return b.TerminVonTime; };
            TuesdayTerminList.Filter = b => { if (b.TerminVon.Date == MondayDate.AddDays(1.0)) { if (b.TerminVon.Date == b.TerminBis.Date) { return fulltextcond(b); } } return false; };
            TuesdayTerminList.OrderBy = b => { return b.TerminVonTime; };
            WednesdayTerminList.Filter = b => { if (b.TerminVon.Date == MondayDate.AddDays(2.0)) { if (b.TerminVon.Date == b.TerminBis.Date) { return fulltextcond(b); } } return false; };
            WednesdayTerminList.OrderBy = b => { return b.TerminVonTime; };
            ThursdayTerminList.Filter = b => { if (b.TerminVon.Date == MondayDate.AddDays(3.0)) { if (b.TerminVon.Date == b.TerminBis.Date) { return fulltextcond(b); } } return false; };
            ThursdayTerminList.OrderBy = b => { return b.TerminVonTime; };
            FridayTerminList.Filter = b => { if (b.TerminVon.Date == MondayDate.AddDays(4.0)) { if (b.TerminVon.Date == b.TerminBis.Date) { return fulltextcond(b); } } return false; };
            FridayTerminList.OrderBy = b => { return b.TerminVonTime; };
            SaturdayTerminList.Filter = b => { if (b.TerminVon.Date == MondayDate.AddDays(5.0)) { if (b.TerminVon.Date == b.TerminBis.Date) { return fulltextcond(b); } } return false; };
            SaturdayTerminList.OrderBy = b => { return b.TerminVonTime; };
            SundayTerminList.Filter = b => { if (b.TerminVon.Date == MondayDate.AddDays(6.0)) { if (b.TerminVon.Date == b.TerminBis.Date) { return fulltextcond(b); } } return false; };
            SundayTerminList.OrderBy = b => { return b.TerminVonTime; };
            // Uses TodayDate, which can differ from any day of the shown week until the day
            // commands move the week.
            TodayTerminList.Filter = b => { if (b.TerminVon.Date == TodayDate) { if (b.TerminVon.Date == b.TerminBis.Date) { return fulltextcond(b); } } return false; };
            TodayTerminList.OrderBy = b => { return b.TerminVonTime; };
            FilteredTerminList.ResumeSourceSync();
            MondayTerminList.ResumeSourceSync();
            TuesdayTerminList.ResumeSourceSync();
            WednesdayTerminList.ResumeSourceSync();
            ThursdayTerminList.ResumeSourceSync();
            FridayTerminList.ResumeSourceSync();
            SaturdayTerminList.ResumeSourceSync();
            SundayTerminList.ResumeSourceSync();
            TodayTerminList.ResumeSourceSync();
            // Runs after every view is resumed. The multi-day lists are built from
            // FilteredTerminList, so the search applies to them as well.
            ReloadMoreDaysItems();
        }
        /// <summary>
        /// A TerminBO with three extra display fields for multi-day rows: Text, StartItem and
        /// EndItem. Each setter raises a change only for a new value, and DataMember includes them
        /// in data-contract serialization.
        /// </summary>
        [DataContract]
        public class TerminAdapter : TerminBO
        {
            private string _text = string.Empty;
            private bool _startItem;
            private bool _endItem;

            /// <summary>
            /// Passes resources and serie straight to the TerminBO constructor; ReloadMoreDaysItems
            /// passes null for both.
            /// </summary>
            public TerminAdapter(TerminDefBO origBO,IEnumerable<TerminResourceDefBO> resources,TerminSerieDefBO serie) : base(origBO,resources,serie)
            {

            }
            [DataMember]
            public string Text
            {
                get
                {
                    return _text;
                }
                set
                {
                    if (Text == value) return;
                    _text = value;
                    OnPropertyChanged("Text");
                }
            }
            [DataMember]
            public bool StartItem
            {
                get
                {
                    return _startItem;
                }
                set
                {
                    if (StartItem == value) return;
                    _startItem = value;
                    OnPropertyChanged("StartItem");
                }
            }
            [DataMember]
            public bool EndItem
            {
                get
                {
                    return _endItem;
                }
                set
                {
                    if (EndItem == value) return;
                    _endItem = value;
                    OnPropertyChanged("EndItem");
                }
            }
        }
        /// <summary>
        /// Rebuilds all eight multi-day lists from scratch. For each shown day it takes the
        /// FilteredTerminList entries that start on or before that day, end on or after it and have
        /// different start and end dates, sorts them by TerminVonTime, and wraps each in a new
        /// TerminAdapter. Example: an entry from Tuesday to Thursday yields a Tuesday adapter with
        /// StartItem and Text, a Wednesday one with neither, and a Thursday one with EndItem.
        /// </summary>
        private void ReloadMoreDaysItems()
        {
            MondayMDTerminList.Clear();
            TuesdayMDTerminList.Clear();
            WednesdayMDTerminList.Clear();
            ThursdayMDTerminList.Clear();
            FridayMDTerminList.Clear();
            SaturdayMDTerminList.Clear();
            SundayMDTerminList.Clear();
            TodayMDTerminList.Clear();
            // Monday is the first column, so every Monday entry gets StartItem and Text, including
            // entries that began in an earlier week.
            foreach (var item in FilteredTerminList.Where(b => { if (b.TerminVon.Date <= MondayDate) { if (b.TerminBis.Date >= MondayDate) { return b.TerminVon.Date != b.TerminBis.Date; } } return false; }).OrderBy(b => { return b.TerminVonTime; }).ToList())
            {
                MondayMDTerminList.Add(new TerminAdapter(item.BO, null, null));
                var termin = MondayMDTerminList.LastOrDefault();
                termin.StartItem = true;
                // Text falls back to TerminKatName when Bemerkung is null or empty.
                if(termin.BO.Bemerkung == null || string.IsNullOrEmpty(termin.BO.Bemerkung))
                {
                    termin.Text = termin.TerminKatName;
                }
                else
                {
                    termin.Text = termin.BO.Bemerkung;
                }
                // EndItem is set only when the entry ends on Monday; otherwise it continues into
                // the Tuesday list.
                if (termin.TerminBis.Date == MondayDate) termin.EndItem = true;
            }
            foreach (var item in FilteredTerminList.Where(b => { if (b.TerminVon.Date <= MondayDate.AddDays(1.0)) { if (b.TerminBis.Date >= MondayDate.AddDays(1.0)) { return b.TerminVon.Date != b.TerminBis.Date; } } return false; }).OrderBy(b => { return b.TerminVonTime; }).ToList())
            {
                TuesdayMDTerminList.Add(new TerminAdapter(item.BO, null, null));
                var termin = TuesdayMDTerminList.LastOrDefault();
                // From Tuesday on, StartItem and Text are set only on the day the entry begins; on
                // later days the adapter carries neither.
                if (termin.TerminVon.Date == MondayDate.AddDays(1.0))
                {
                    termin.StartItem = true;
                    if (termin.BO.Bemerkung == null || string.IsNullOrEmpty(termin.BO.Bemerkung))
                    {
                        termin.Text = termin.TerminKatName;
                    }
                    else
                    {
                        termin.Text = termin.BO.Bemerkung;
                    }
                }
                if (termin.TerminBis.Date == MondayDate.AddDays(1.0)) termin.EndItem = true;
            }
            foreach (var item in FilteredTerminList.Where(b => { if (b.TerminVon.Date <= MondayDate.AddDays(2.0)) { if (b.TerminBis.Date >= MondayDate.AddDays(2.0)) { return b.TerminVon.Date != b.TerminBis.Date; } } return false; }).OrderBy(b => { return b.TerminVonTime; }).ToList())
            {
                WednesdayMDTerminList.Add(new TerminAdapter(item.BO, null, null));
                var termin = WednesdayMDTerminList.LastOrDefault();
                if (termin.TerminVon.Date == MondayDate.AddDays(2.0))
                {
                    termin.StartItem = true;
                    if (termin.BO.Bemerkung == null || string.IsNullOrEmpty(termin.BO.Bemerkung))
                    {
                        termin.Text = termin.TerminKatName;
                    }
                    else
                    {
                        termin.Text = termin.BO.Bemerkung;
                    }
                }
                if (termin.TerminBis.Date == MondayDate.AddDays(2.0)) termin.EndItem = true;
            }
            foreach (var item in FilteredTerminList.Where(b => { if (b.TerminVon.Date <= MondayDate.AddDays(3.0)) { if (b.TerminBis.Date >= MondayDate.AddDays(3.0)) { return b.TerminVon.Date != b.TerminBis.Date; } } return false; }).OrderBy(b => { return b.TerminVonTime; }).ToList())
            {
                ThursdayMDTerminList.Add(new TerminAdapter(item.BO, null, null));
                var termin = ThursdayMDTerminList.LastOrDefault();
                if (termin.TerminVon.Date == MondayDate.AddDays(3.0))
                {
                    termin.StartItem = true;
                    if (termin.BO.Bemerkung == null || string.IsNullOrEmpty(termin.BO.Bemerkung))
                    {
                        termin.Text = termin.TerminKatName;
                    }
                    else
                    {
                        termin.Text = termin.BO.Bemerkung;
                    }
                }
                if (termin.TerminBis.Date == MondayDate.AddDays(3.0)) termin.EndItem = true;
            }
            foreach (var item in FilteredTerminList.Where(b => { if (b.TerminVon.Date <= MondayDate.AddDays(4.0)) { if (b.TerminBis.Date >= MondayDate.AddDays(4.0)) { return b.TerminVon.Date != b.TerminBis.Date; } } return false; }).OrderBy(b => { return b.TerminVonTime; }).ToList())
            {
                FridayMDTerminList.Add(new TerminAdapter(item.BO, null, null));
                var termin = FridayMDTerminList.LastOrDefault();
                if (termin.TerminVon.Date == MondayDate.AddDays(4.0))
                {
                    termin.StartItem = true;
                    if (termin.BO.Bemerkung == null || string.IsNullOrEmpty(termin.BO.Bemerkung))
                    {
                        termin.Text = termin.TerminKatName;
                    }
                    else
                    {
                        termin.Text = termin.BO.Bemerkung;
                    }
                }
                if (termin.TerminBis.Date == MondayDate.AddDays(4.0)) termin.EndItem = true;
            }
            foreach (var item in FilteredTerminList.Where(b => { if (b.TerminVon.Date <= MondayDate.AddDays(5.0)) { if (b.TerminBis.Date >= MondayDate.AddDays(5.0)) { return b.TerminVon.Date != b.TerminBis.Date; } } return false; }).OrderBy(b => { return b.TerminVonTime; }).ToList())
            {
                SaturdayMDTerminList.Add(new TerminAdapter(item.BO, null, null));
                var termin = SaturdayMDTerminList.LastOrDefault();
                if (termin.TerminVon.Date == MondayDate.AddDays(5.0))
                {
                    termin.StartItem = true;
                    if (termin.BO.Bemerkung == null || string.IsNullOrEmpty(termin.BO.Bemerkung))
                    {
                        termin.Text = termin.TerminKatName;
                    }
                    else
                    {
                        termin.Text = termin.BO.Bemerkung;
                    }
                }
                if (termin.TerminBis.Date == MondayDate.AddDays(5.0)) termin.EndItem = true;
            }
            foreach (var item in FilteredTerminList.Where(b => { if (b.TerminVon.Date <= MondayDate.AddDays(6.0)) { if (b.TerminBis.Date >= MondayDate.AddDays(6.0)) { return b.TerminVon.Date != b.TerminBis.Date; } } return false; }).OrderBy(b => { return b.TerminVonTime; }).ToList())
            {
                SundayMDTerminList.Add(new TerminAdapter(item.BO, null, null));
                var termin = SundayMDTerminList.LastOrDefault();
                if (termin.TerminVon.Date == MondayDate.AddDays(6.0))
                {
                    termin.StartItem = true;
                    if (termin.BO.Bemerkung == null || string.IsNullOrEmpty(termin.BO.Bemerkung))
                    {
                        termin.Text = termin.TerminKatName;
                    }
                    else
                    {
                        termin.Text = termin.BO.Bemerkung;
                    }
                }
                // Every Sunday entry gets EndItem, whether it ends that day or later.
                termin.EndItem = true;
            }
            // The today list sets Text on each entry but sets neither StartItem nor EndItem.
            foreach (var item in FilteredTerminList.Where(b => { if (b.TerminVon.Date <= TodayDate) { if (b.TerminBis.Date >= TodayDate) { return b.TerminVon.Date != b.TerminBis.Date; } } return false; }).OrderBy(b => { return b.TerminVonTime; }).ToList())
            {
                TodayMDTerminList.Add(new TerminAdapter(item.BO, null, null));
                var termin = TodayMDTerminList.LastOrDefault();
                if(termin.BO.Bemerkung == null || string.IsNullOrEmpty(termin.BO.Bemerkung))
                {
                    termin.Text = termin.TerminKatName;
                }
                else
                {
                    termin.Text = termin.BO.Bemerkung;
                }
            }
            // The adapters are new objects, so flags set earlier on TerminList entries do not
            // reach them; this call sets them on the new adapters as well.
            EnableDisable();
        }
        /// <summary>
        /// Steps back one day at a time until it reaches a Monday, keeping the time of day. A
        /// Sunday goes back six days, a Wednesday two, and a Monday is returned unchanged.
        /// </summary>
        private DateTime GetMondayDate(DateTime date)
        {
            if (date.DayOfWeek == DayOfWeek.Monday)
            {
                return date;
            }
            do
            {
                date = date.AddDays(-1.0);
            }
            while (date.DayOfWeek != DayOfWeek.Monday);
            return date;
        }
        public void OnAddCommand()
        {
            // Opens the edit view for a new entry of the current BewohnerID with "CreateNew" set
            // to "1" and no TerminID.
            NavigateToAsync("TERMIN_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
        }
        /// <summary>
        /// An unknown GlobalID does nothing. Otherwise the entry becomes current before navigating,
        /// so OnSaveState can store it.
        /// </summary>
        private void OnOpenCommand(Guid id)
        {
            TerminBO item = TerminList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;
            CurrentTERMIN = item;
            NavigateToAsync("TERMIN_EDIT", PrepareParams("TerminID", item.GlobalID));
        }
        /// <summary>
        /// For an entry with a Serie, Yes passes OnlyTermin "0" and No passes "1"; Cancel returns
        /// without changing CurrentTERMIN. An entry without a Serie passes "1".
        /// </summary>
        public async void OnEditCommand(Guid id)
        {
            TerminBO item = TerminList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;
            string onlytermin = "1";
            if (item.Serie != null)
            {
                Zendanix.Belmerel.Shared.MessageResult msgres = await ShowMessageBoxAsync(GetStringTranslation("TerminOrSerieEdit", "Do you want to open all Termins of serie or just Termin alone? (No - only this termin)"),string.Empty,MessageButton.YesNoCancel);
                switch (msgres)
                {
                    case Zendanix.Belmerel.Shared.MessageResult.Yes:
                        onlytermin = "0";
                        break;
                    case Zendanix.Belmerel.Shared.MessageResult.No:
                        onlytermin = "1";
                        break;
                    case Zendanix.Belmerel.Shared.MessageResult.Cancel:
                        return;
                }
            }
            CurrentTERMIN = item;
            NavigateToAsync("TERMIN_EDIT", PrepareParams("TerminID", item.GlobalID, "EditMode", "1","OnlyTermin",onlytermin));
        }
        /// <summary>
        /// Opens a Reiter choice that starts from the entry's ReiterTypID. A chosen type is written
        /// to the backend at once. Choosing none clears the current type after a Yes confirmation
        /// and does nothing when no type was set. A failed write or a declined prompt returns
        /// before EnableDisable.
        /// </summary>
        private async void OnReiterCommand(Guid id)
        {
            TerminBO item = TerminList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;
            BrowseReiterTypArgs args = new BrowseReiterTypArgs(item.BO.ReiterTypID);
            await RequestViewAction(args);
            if (args.Chosen)
            {
                if (args.ReiterTypID != null)
                {
                    // The serial group id for the entry's GlobalID is obtained first; then the BO
                    // is changed, written, and merged with the returned BO on success.
                    var serialgroupid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                    item.BO.ReiterTypID = args.ReiterTypID;
                    var response = await EDKMApplicationSource.Application.CoreBackend.WriteTermin(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item, true,false,serialgroupid);
                    if (response == null || response.HasError) return;
                    item.BO.Merge(response.Payload.BO);
                }
                else
                {
                    if (item.BO.ReiterTypID == null) return;
                    if ((await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"),string.Empty,MessageButton.YesNo)) != MessageResult.Yes) return;
                    var serialgroupid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                    item.BO.ReiterTypID = null;
                    var response = await EDKMApplicationSource.Application.CoreBackend.WriteTermin(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item, true,false,serialgroupid);
                    if (response == null || response.HasError) return;
                    item.BO.Merge(response.Payload.BO);
                }
            }
            EnableDisable();
        }
        /// <summary>
        /// Yes deletes the whole series (onlytermin false), No deletes only this entry; Cancel, or
        /// closing the remark prompt without a choice, stops before any change. The entry is marked
        /// inactive, stamped with the current user and time, given a LoschBemerkung and written. It
        /// leaves TerminList only when the backend reports no error.
        /// </summary>
        private async void OnDeleteCommand(Guid id)
        {
            TerminBO item = TerminList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;
            bool onlytermin = true;
            if (item.Serie != null)
            {
                Zendanix.Belmerel.Shared.MessageResult msgres = await ShowMessageBoxAsync(GetStringTranslation("TerminOrSerieDelete", "Do you want to delete all Termins of serie or just Termin alone? (No - only this termin)"), string.Empty, MessageButton.YesNoCancel);
                switch (msgres)
                {
                    case Zendanix.Belmerel.Shared.MessageResult.Yes:
                        onlytermin = false;
                        break;
                    case Zendanix.Belmerel.Shared.MessageResult.No:
                        onlytermin = true;
                        break;
                    case Zendanix.Belmerel.Shared.MessageResult.Cancel:
                        return;
                }
            }
            BrowseLoschBemerkungArgs args = new BrowseLoschBemerkungArgs(string.Empty);
            await RequestViewAction(args);
            if (args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                // The text is the local time in general format, the user's Kuerzel2 and the typed
                // remark, separated by single spaces.
                item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);
                var serialgroupid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                var response = await EDKMApplicationSource.Application.CoreBackend.WriteTermin(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item, onlytermin, true, serialgroupid);
                if (response == null || response.HasError) return;
                TerminList.Remove(item);
                EnableDisable();
            }
        }
        private void OnLeftCommand()
        {
            // Moves the week by exactly seven days, so MondayDate stays a Monday; TodayDate is not
            // moved.
            MondayDate = MondayDate.AddDays(-7.0);
        }
        private void OnRightCommand()
        {
            MondayDate = MondayDate.AddDays(7.0);
        }
        private void OnThisWeekCommand()
        {
            MondayDate = GetMondayDate(DateTime.Today);
        }
        private void OnTodayCommand()
        {
            // Sets both values, so the week and the day view jump to today together.
            MondayDate = GetMondayDate(DateTime.Today);
            TodayDate = DateTime.Today;
        }
        private void OnPlusDayCommand()
        {
            // Example: stepping forward from Sunday (MondayDate plus 6) gives MondayDate plus 7,
            // which lies past the week, so the week moves on and TodayDate becomes the new week's
            // Monday.
            TodayDate = TodayDate.AddDays(1.0);
            if (TodayDate > MondayDate.AddDays(6.0)) OnRightCommand();
        }
        private void OnMinusDayCommand()
        {
            // Stepping back from Monday lands before MondayDate and moves the week back, so
            // TodayDate becomes that week's Sunday.
            TodayDate = TodayDate.AddDays(-1.0);
            if (TodayDate < MondayDate) OnLeftCommand();
        }
        /// <summary>
        /// Add needs the Insert right, Edit and Delete the Update right and Reiter the Reiterset
        /// right, each only outside EmergencyMode. Open and the navigation commands are enabled and
        /// GoBack is disabled. The loops copy the command states onto TerminList and onto each
        /// multi-day list, because those lists hold separate adapter objects.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();
            GoBackCommand.Enabled = false;
            AddCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
            OpenCommand.Enabled = true;
            LeftCommand.Enabled = true;
            RightCommand.Enabled = true;
            PlusDayCommand.Enabled = true;
            MinusDayCommand.Enabled = true;
            ThisWeekCommand.Enabled = true;
            TodayCommand.Enabled = true;
            EditCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
            ReiterCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !EDKMApplicationSource.Application.EmergencyMode;
            DeleteCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
            foreach (var item in TerminList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
            foreach (var item in MondayMDTerminList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
            foreach (var item in TuesdayMDTerminList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
            foreach (var item in WednesdayMDTerminList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
            foreach (var item in ThursdayMDTerminList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
            foreach (var item in FridayMDTerminList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
            foreach (var item in SaturdayMDTerminList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
            foreach (var item in SundayMDTerminList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
            foreach (var item in TodayMDTerminList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.ReiterEnabled = ReiterCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
        }
    }
}
