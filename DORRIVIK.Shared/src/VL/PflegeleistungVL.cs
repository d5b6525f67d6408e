/*
 * Shows and edits the care-service entries of one resident. The resident ID comes from the
 * BewohnerID parameter; the entries are loaded from the backend, each is wrapped in a
 * PflegeleistungAdapter, and all of them are held in one observable collection. Four lazily
 * created views read that collection: one combined view and one view each for Bedarf, Intervall
 * and Tabelle entries. Loading and refreshing follow the same order: pause the views, fill or sync
 * the collection, call UpdateFilter to set each view's Filter and OrderBy, then resume the views.
 * Row commands open the edit page or change an entry, such as stopping it, ending it early,
 * setting its Reiter or soft-deleting it, by writing it to the backend. OnEnableDisable sets each
 * adapter's action flags, and the adapter's Menge properties show per-shift quantities for shifts
 * with MediSort 1 to 6.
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
    public class PflegeleistungVL : DORRIVIKViewLogicBase
    {
        #region private
        /// <summary>
        /// Resident ID, parsed from the BewohnerID parameter on each load and refresh. It is 0 when
        /// parsing fails, and "0" is also the parameter default.
        /// </summary>
        private int _bewohnerid;

        /// <summary>
        /// Single source collection for all four views below. Loads, refreshes, local merges and
        /// deletes all change this instance.
        /// </summary>
        private ObservableCollection<PflegeleistungAdapter> _pflegeleistungList = new ObservableCollection<PflegeleistungAdapter>();
        /// <summary>
        /// Each view is created on first access by its property, over PflegeleistungList, and gets
        /// its Filter and OrderBy from UpdateFilter.
        /// </summary>
        private CollectionView<PflegeleistungAdapter> _filteredPflegeleistungList = null;
        private CollectionView<PflegeleistungAdapter> _bedarfPflegeleistungList = null;
        private CollectionView<PflegeleistungAdapter> _intervalPflegeleistungList = null;
        private CollectionView<PflegeleistungAdapter> _zeittabellePflegeleistungList = null;

        /// <summary>
        /// Selected entry. It is set by open and edit, repaired after a refresh, and persisted by
        /// GlobalID in the saved state.
        /// </summary>
        PflegeleistungAdapter _currentPL;

        /// <summary>
        /// There is one lock per lazy view, so creating one view never waits on another.
        /// </summary>
        private object _filteredPflegeleistungList_lock = new object();
        private object _bedarfPflegeleistungList_lock = new object();
        private object _intervalPflegeleistungList_lock = new object();
        private object _zeittabellePflegeleistungList_lock = new object();

        /// <summary>
        /// Holds the search text with its original case; UpdateFilter lower-cases a copy for
        /// matching.
        /// </summary>
        [ViewLogicState]
        private string _fullTextSearch = string.Empty;

        /// <summary>
        /// All three toggles start on. OnLoadDataAsync resets them from the typed view counts, and
        /// each setter refuses a change while both other toggles are off.
        /// </summary>
        private bool _onDemandOn = true;
        private bool _intervalOn = true;
        private bool _timeTableOn = true;
        #endregion

        #region constructor
        public PflegeleistungVL()
            : base()
        {
        }

        #endregion

        #region overrides
        protected override string ViewID { get { return "LEISTUNGSPLANUNG"; } }

        /// <summary>
        /// When a local change to the PflegeleistungBO list type is reported, the list is reloaded
        /// through LongActionAsync with RefreshPflegeleistungs, which syncs the collection instead
        /// of clearing it. The type test is exact, so a subtype triggers no reload.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(PflegeleistungBO))
            {
                LongActionAsync(() =>
                {
                    return RefreshPflegeleistungs();
                });
            }
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null) return;

            // GetType equality matches only PflegeleistungBO itself, not subclasses.
            if (BO.GetType() == typeof(PflegeleistungBO) && BO != null)
            {
                PflegeleistungBO changed = BO as PflegeleistungBO;

                // Merges the changed values into the adapter with the same GlobalID. If no adapter
                // matches, the null-conditional skips the merge, and nothing is added to the
                // collection here.
                PflegeleistungList.FirstOrDefault(x => x.Item.GlobalID == changed.GlobalID)?.Item.BO.Merge(changed.BO);
            }
        }


        /// <summary>
        /// Initial load: parse the resident ID, pause the four views, clear and refill the
        /// collection, set the filters, resume the views, then set the toggle defaults from what
        /// each typed view holds.
        /// </summary>
        protected async override Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            // Every view paused here is resumed only after UpdateFilter has set its Filter and
            // OrderBy. A new view must be added to both blocks, here and in OnRefreshDataAsync, so
            // the calls stay paired.
            ZeittabellePflegeleistungList.PauseSourceSync();
            IntervalPflegeleistungList.PauseSourceSync();
            BedarfPflegeleistungList.PauseSourceSync();
            FilteredPflegeleistungList.PauseSourceSync();

            PflegeleistungList.Clear();

            // Items arrive sorted by MassnahmeName from LoadPflegepflegeleistungList and are added
            // in that order.
            var bfs = await LoadPflegepflegeleistungList(_bewohnerid);

            foreach (PflegeleistungAdapter pe in bfs)
            {
                PflegeleistungList.Add(pe);
            }

            UpdateFilter();

            ZeittabellePflegeleistungList.ResumeSourceSync();
            IntervalPflegeleistungList.ResumeSourceSync();
            BedarfPflegeleistungList.ResumeSourceSync();
            FilteredPflegeleistungList.ResumeSourceSync();

            // The counts are read after resume, so they reflect both the type filter and the
            // search text. The order of these three lines matters because each setter checks the
            // other two. With no entries at all: OnDemandOn becomes false because Interval and
            // TimeTable are still on; IntervalOn becomes false because TimeTable is still on;
            // TimeTableOn stays true because both others are now off.
            OnDemandOn = BedarfPflegeleistungList.Count > 0;
            IntervalOn = IntervalPflegeleistungList.Count > 0;
            TimeTableOn = ZeittabellePflegeleistungList.Count > 0;
        }

        /// <summary>
        /// Unlike loading, refreshing does not clear the collection. RefreshPflegeleistungs syncs
        /// by GlobalID, so matched adapters keep their identity, and the toggles are not
        /// recomputed.
        /// </summary>
        protected async override Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            ZeittabellePflegeleistungList.PauseSourceSync();
            IntervalPflegeleistungList.PauseSourceSync();
            BedarfPflegeleistungList.PauseSourceSync();
            FilteredPflegeleistungList.PauseSourceSync();

            // Awaiting the ContinueWith task means the sync on the UI scheduler has finished
            // before UpdateFilter runs.
            await RefreshPflegeleistungs();

            UpdateFilter();

            ZeittabellePflegeleistungList.ResumeSourceSync();
            IntervalPflegeleistungList.ResumeSourceSync();
            BedarfPflegeleistungList.ResumeSourceSync();
            FilteredPflegeleistungList.ResumeSourceSync();
        }

        /// <summary>
        /// Fetches the list and syncs it into PflegeleistungList on the application's UI task
        /// scheduler. A faulted or null fetch leaves the collection and CurrentPL untouched.
        /// </summary>
        protected Task RefreshPflegeleistungs()
        {
            return LoadPflegepflegeleistungList(_bewohnerid).ContinueWith(t =>
            {
                // The selection is captured before the sync so it can be checked against the
                // synced collection afterwards.
                PflegeleistungAdapter tmpitem = CurrentPL;

                if (t.IsFaulted || t.Result == null) return;
                else
                {
                    List<PflegeleistungAdapter> itemList = t.Result;

                    // SyncList gets GlobalID as the key, a merge callback and a comparison. The
                    // merge copies fetched values only when the held BO is strictly older. Because
                    // ModifiedOn is nullable, a null on either side makes the lifted < false and
                    // skips the merge.
                    PflegeleistungList.SyncList(itemList, x => x.Item.GlobalID, (target, source) =>
                    {
                        if (target.Item.BO.ModifiedOn < source.Item.BO.ModifiedOn)
                        {
                            target.Item.BO.Merge(source.Item.BO);
                        }
                    }, (item1, item2) =>
                    {
                        // Sorts by Zeitpunkt in descending order. If A is later than B the result
                        // is -1, so A comes first; equal times give 0.
                        if (item1.Item.BO.Zeitpunkt > item2.Item.BO.Zeitpunkt) return -1;
                        else if (item1.Item.BO.Zeitpunkt < item2.Item.BO.Zeitpunkt) return 1;
                        return 0;
                    });

                    if (tmpitem != null)
                    {
                        // The == test checks whether the previously selected adapter is still in
                        // the collection. If it is gone, the first entry is selected, or null when
                        // the collection is empty. A null selection before the sync stays null.
                        PflegeleistungAdapter tmpitemnew = PflegeleistungList.FirstOrDefault(x => (x == tmpitem));

                        if (tmpitemnew == null) CurrentPL = PflegeleistungList.FirstOrDefault();
                    }
                }
            }, DORRIVIKApplicationSource.Application.UITaskScheduler);
        }

        /// <summary>
        /// Queries the backend for this resident with the current time as both range bounds and the
        /// current planning type's ValueName. Returns null when the response is null or has
        /// HasError set, and callers treat null as failure. Otherwise each payload entry is wrapped
        /// in a new adapter, sorted by MassnahmeName.
        /// </summary>
        private async Task<List<PflegeleistungAdapter>> LoadPflegepflegeleistungList(int bewohnerid)
        {
            var list = await DORRIVIKApplicationSource.Application.CoreBackend.GetPflegeleistungList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid,DateTimeOffset.Now,DateTimeOffset.Now, DORRIVIKApplicationSource.Application.CurrentPlanungTyp.BO.ValueName, true);

            if (list == null || list.HasError) return null;

            return new List<PflegeleistungAdapter>(list.Payload.OrderBy(x => x.MassnahmeName).Select(x => new PflegeleistungAdapter(x)));
        }

        /// <summary>
        /// Hides the property panel on every arrival, including back navigation.
        /// </summary>
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            PropertyPanelFS.Visible = false;
        }

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            // Only the GlobalID is stored, under "CurrentItem", and nothing is stored when no
            // entry is selected.
            if (CurrentPL != null)
            {
                storage.Set("CurrentItem", CurrentPL.Item.GlobalID);
            }

        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            // Matches against the collection as it is when the state is loaded. If no adapter has
            // the stored GlobalID, CurrentPL becomes null.
            CurrentPL = PflegeleistungList.FirstOrDefault(x => x.Item.GlobalID == storage.Get<Guid>("CurrentItem"));
        }

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Default of "0". OnLoadDataAsync and OnRefreshDataAsync parse this value into
            // _bewohnerid.
            Parameters.Add("BewohnerID", "0");
        }

        /// <summary>
        /// The keys here must match the strings the properties below look up. The six typed
        /// commands receive the adapter of the row they act on.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("AddCommand", new Action(OnAddCommand)));
            Commands.Add(new PageCommand("AllergyCommand", new Action(OnAllergyCommand)));
            Commands.Add(new PageCommand<PflegeleistungAdapter>("OpenCommand", new Action<PflegeleistungAdapter>(OnOpenCommand)));
            Commands.Add(new PageCommand<PflegeleistungAdapter>("EditCommand", new Action<PflegeleistungAdapter>(OnEditCommand)));
            Commands.Add(new PageCommand<PflegeleistungAdapter>("AbsetzenCommand", new Action<PflegeleistungAdapter>(OnAbsetzenCommand)));
            Commands.Add(new PageCommand<PflegeleistungAdapter>("VorzeitigAbsetzenCommand", new Action<PflegeleistungAdapter>(OnVorzeitigAbsetzenCommand)));
            Commands.Add(new PageCommand<PflegeleistungAdapter>("ReiterCommand", new Action<PflegeleistungAdapter>(OnReiterCommand)));
            Commands.Add(new PageCommand<PflegeleistungAdapter>("DeleteCommand", new Action<PflegeleistungAdapter>(OnDeleteCommand)));
        }

        /// <summary>
        /// Each getter searches Commands by key and casts the result; a missing key yields null.
        /// </summary>
        public PageCommand AddCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand"); } }
        public PageCommand AllergyCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AllergyCommand"); } }
        public PageCommand<PflegeleistungAdapter> EditCommand { get { return (PageCommand<PflegeleistungAdapter>)Commands.FirstOrDefault(x => x.Key == "EditCommand"); } }
        public PageCommand<PflegeleistungAdapter> OpenCommand { get { return (PageCommand<PflegeleistungAdapter>)Commands.FirstOrDefault(x => x.Key == "OpenCommand"); } }
        public PageCommand<PflegeleistungAdapter> ReiterCommand { get { return (PageCommand<PflegeleistungAdapter>)Commands.FirstOrDefault(x => x.Key == "ReiterCommand"); } }
        public PageCommand<PflegeleistungAdapter> AbsetzenCommand { get { return (PageCommand<PflegeleistungAdapter>)Commands.FirstOrDefault(x => x.Key == "AbsetzenCommand"); } }
        public PageCommand<PflegeleistungAdapter> VorzeitigAbsetzenCommand { get { return (PageCommand<PflegeleistungAdapter>)Commands.FirstOrDefault(x => x.Key == "VorzeitigAbsetzenCommand"); } }
        public PageCommand<PflegeleistungAdapter> DeleteCommand { get { return (PageCommand<PflegeleistungAdapter>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand"); } }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            this.FeatureStates.Add(new FeatureState("PropertyPanelFS"));
        }
        /// <summary>
        /// Looked up by name on every access, so it depends on OnInitializeFeatureStates having
        /// added it.
        /// </summary>
        public FeatureState PropertyPanelFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PropertyPanelFS"); } }


        #endregion

        #region public

        /// <summary>
        /// The setter is protected and compares by reference. The lazy views keep the collection
        /// they were created over, so assigning a new collection does not rebind a view that
        /// already exists.
        /// </summary>
        public ObservableCollection<PflegeleistungAdapter> PflegeleistungList
        {
            get { return _pflegeleistungList; }
            protected set
            {
                if (value == PflegeleistungList) return;

                _pflegeleistungList = value;

                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Created on first access, under its own lock, over the current PflegeleistungList; later
        /// calls return the same instance. This view applies the three type toggles and the search
        /// text.
        /// </summary>
        public CollectionView<PflegeleistungAdapter> FilteredPflegeleistungList
        {
            get
            {
                lock (_filteredPflegeleistungList_lock)
                {
                    if (_filteredPflegeleistungList == null) _filteredPflegeleistungList = new CollectionView<PflegeleistungAdapter>(PflegeleistungList);
                    return _filteredPflegeleistungList;
                }
            }
        }

        /// <summary>
        /// Holds only Bedarf entries; it applies the search text but not OnDemandOn.
        /// </summary>
        public CollectionView<PflegeleistungAdapter> BedarfPflegeleistungList
        {
            get
            {
                lock (_bedarfPflegeleistungList_lock)
                {
                    if (_bedarfPflegeleistungList == null) _bedarfPflegeleistungList = new CollectionView<PflegeleistungAdapter>(PflegeleistungList);
                    return _bedarfPflegeleistungList;
                }
            }
        }

        /// <summary>
        /// Same pattern, holding only Intervall entries.
        /// </summary>
        public CollectionView<PflegeleistungAdapter> IntervalPflegeleistungList
        {
            get
            {
                lock (_intervalPflegeleistungList_lock)
                {
                    if (_intervalPflegeleistungList == null) _intervalPflegeleistungList = new CollectionView<PflegeleistungAdapter>(PflegeleistungList);
                    return _intervalPflegeleistungList;
                }
            }
        }

        /// <summary>
        /// Same pattern, holding only Tabelle entries.
        /// </summary>
        public CollectionView<PflegeleistungAdapter> ZeittabellePflegeleistungList
        {
            get
            {
                lock (_zeittabellePflegeleistungList_lock)
                {
                    if (_zeittabellePflegeleistungList == null) _zeittabellePflegeleistungList = new CollectionView<PflegeleistungAdapter>(PflegeleistungList);
                    return _zeittabellePflegeleistungList;
                }
            }
        }

        public PflegeleistungAdapter CurrentPL
        {
            get { return _currentPL; }
            set
            {
                // A change is raised only when the reference changes.
                if (value == CurrentPL) return;

                _currentPL = value;

                OnPropertyChanged();
            }
        }

        public string FullTextSearch
        {
            get { return _fullTextSearch; }
            set
            {
                if (string.Equals(value, FullTextSearch)) return;

                // A change arriving while Status is Refreshing is dropped, not queued, and the
                // stored text keeps its old value.
                if (Status == EnumViewLogicState.Refreshing) return;

                _fullTextSearch = value;

                OnPropertyChanged();

                // Every accepted change reapplies the filters of all four views.
                UpdateFilter();
            }
        }

        public bool OnDemandOn
        {
            get => _onDemandOn;
            set
            {
                if (value == OnDemandOn) return;

                // This guard blocks a change in either direction while IntervalOn and TimeTableOn
                // are both off, so the last toggle still on cannot be turned off. A blocked change
                // raises no notification.
                if (!IntervalOn && !TimeTableOn) return;

                _onDemandOn = value;

                OnPropertyChanged();

                UpdateFilter();
            }
        }

        public bool IntervalOn
        {
            get => _intervalOn;
            set
            {
                if (value == IntervalOn) return;

                // Same rule as OnDemandOn, with OnDemandOn and TimeTableOn as the other two
                // toggles.
                if (!OnDemandOn && !TimeTableOn) return;

                _intervalOn = value;

                OnPropertyChanged();

                UpdateFilter();
            }
        }

        public bool TimeTableOn
        {
            get => _timeTableOn;
            set
            {
                if (value == TimeTableOn) return;

                // Same rule as OnDemandOn, with OnDemandOn and IntervalOn as the other two
                // toggles.
                if (!OnDemandOn && !IntervalOn) return;

                _timeTableOn = value;

                OnPropertyChanged();

                UpdateFilter();
            }
        }

        /// <summary>
        /// Rebuilds Filter and OrderBy on all four views from the current search text. The type
        /// predicate reads the toggles each time it runs, not when it is built. An entry of any
        /// planning type other than Bedarf, Intervall or Tabelle, such as Custom, passes none of
        /// the filters.
        /// </summary>
        void UpdateFilter()
        {
            // The search text is lower-cased once, and each candidate field is lower-cased before
            // Contains, so matching ignores case. For example, a search of "ab" matches a
            // MassnahmeName of "xAbc".
            string fulltextsearch = FullTextSearch?.ToLower();

            Predicate<PflegeleistungAdapter> fulltextcond;

            // Null or empty search text lets every entry through.
            if (string.IsNullOrEmpty(FullTextSearch)) { fulltextcond = (b) => { return true; }; }
            else
            {
                fulltextcond = (b) =>
                {
                    // A match in MassnahmeName or in the BO's Beschreibung is enough; empty fields
                    // never match.
                    if (!string.IsNullOrEmpty(b.Item.MassnahmeName) && b.Item.MassnahmeName.ToLower().Contains(fulltextsearch))
                        return true;

                    if (!string.IsNullOrEmpty(b.Item.BO.Beschreibung) && b.Item.BO.Beschreibung.ToLower().Contains(fulltextsearch))
                        return true;

                    return false;
                };
            }

            // An entry passes when the toggle for its planning type is on. With all three toggles
            // on, every Bedarf, Intervall and Tabelle entry passes.
            Predicate<PflegeleistungAdapter> typecond = (b) =>
            {
                if (OnDemandOn && b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf) return true;
                if (IntervalOn && b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall) return true;
                if (TimeTableOn && b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle) return true;

                return false;
            };

            // The combined view requires both the type match and the text match, and sorts by
            // MassnahmeName.
            FilteredPflegeleistungList.Filter = (b) =>
            {
                return typecond(b) && fulltextcond(b);
            };

            FilteredPflegeleistungList.OrderBy = (b) =>
            {
                return b.Item.MassnahmeName;
            };

            // The typed views ignore the toggles, apply only their own type and the text match,
            // and sort by MassnahmeInfo. OnLoadDataAsync reads their counts.
            BedarfPflegeleistungList.Filter = (b) =>
            {
                return b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf && fulltextcond(b);
            };

            BedarfPflegeleistungList.OrderBy = (b) =>
            {
                return b.Item.MassnahmeInfo;
            };

            IntervalPflegeleistungList.Filter = (b) =>
            {
                return b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall && fulltextcond(b);
            };

            IntervalPflegeleistungList.OrderBy = (b) =>
            {
                return b.Item.MassnahmeInfo;
            };

            ZeittabellePflegeleistungList.Filter = (b) =>
            {
                return b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle && fulltextcond(b);
            };

            ZeittabellePflegeleistungList.OrderBy = (b) =>
            {
                return b.Item.MassnahmeInfo;
            };
        }


        /// <summary>
        /// Column caption for the first shift: the Kuerzel of the first SchichtCache entry with
        /// MediSort 1, or null if none exists. In design mode a fixed text is returned without
        /// touching the cache.
        /// </summary>
        public string Menge1Caption
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Mo";

                var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 1);

                return sch != null ? sch.BO.Kuerzel : null;
            }
        }

        /// <summary>
        /// Same lookup for MediSort 2. The captions up to Menge6Caption go through MediSort 1 to 6
        /// in order.
        /// </summary>
        public string Menge2Caption
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Vm";

                var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 2);

                return sch != null ? sch.BO.Kuerzel : null;
            }
        }

        public string Menge3Caption
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Mi";

                var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 3);

                return sch != null ? sch.BO.Kuerzel : null;
            }
        }

        public string Menge4Caption
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Nm";

                var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 4);

                return sch != null ? sch.BO.Kuerzel : null;
            }
        }

        public string Menge5Caption
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Ab";

                var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 5);

                return sch != null ? sch.BO.Kuerzel : null;
            }
        }

        public string Menge6Caption
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Na";

                var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 6);

                return sch != null ? sch.BO.Kuerzel : null;
            }
        }
        #endregion

        #region callbacks

        private void OnAddCommand()
        {
            // Opens the edit page in create mode for the current resident. Nothing is added to the
            // collection here.
            NavigateToAsync("Pflegeleistung_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
        }

        /// <summary>
        /// Loads the resident and shows the drug-allergy text for editing. When the dialog is
        /// confirmed, writes the edited text back together with the resident's current blood group
        /// and rhesus factor, so those two values are sent unchanged.
        /// </summary>
        private async void OnAllergyCommand()
        {
            var res = await DORRIVIKApplicationSource.Application.CoreBackend.GetBewohner(DORRIVIKApplicationSource.Application.CurrentAccount, _bewohnerid);

            // A failed load ends the command without a message.
            if (res.HasError) return;

            BewohnerBO bewohner = res.Payload;

            var args = new BrowseTextArgs(GetStringTranslation("DrugAllergiesCaption", "Drug Allergies"), string.Empty, bewohner.BO.MedikamentenAllergie, string.Empty, true, false);

            await RequestViewAction(args);

            if (args.Chosen)
            {
                var result = await DORRIVIKApplicationSource.Application.CoreBackend.WriteBewohnerGesundheitInfo(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid, args.Text, bewohner.BO.BlutGruppeID, bewohner.BO.RHesusFaktorID, null);

                if (result == null || result.HasError)
                {
                    // A null result counts as failure. The message falls back to GeneralError when
                    // no error code is available.
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(result?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);

                    return;
                }
            }
        }

        private void OnOpenCommand(PflegeleistungAdapter item)
        {
            // The row is selected before navigating so that OnSaveState stores it. This opens the
            // entry without EditMode.
            CurrentPL = item;
            NavigateToAsync("Pflegeleistung_EDIT", PrepareParams("PflegeleistungID", item.Item.GlobalID));
        }

        private void OnEditCommand(PflegeleistungAdapter item)
        {
            // Same as OnOpenCommand, but with EditMode set to "1".
            CurrentPL = item;
            NavigateToAsync("Pflegeleistung_EDIT", PrepareParams("PflegeleistungID", item.Item.GlobalID, "EditMode", "1"));
        }

        /// <summary>
        /// Stops an entry. The dialog proposes the current time; the chosen date becomes both Bis
        /// and AbgesetztDatum, and the current user's ID is recorded. The change is applied to the
        /// held BO before the write and rolled back if the write fails.
        /// </summary>
        private async void OnAbsetzenCommand(PflegeleistungAdapter item)
        {
            // Ignores null and any adapter no longer held in the collection.
            if (item == null || PflegeleistungList.FirstOrDefault(x => x == item) == null) return;

            PflegeleistungBO pl = item.Item;

            var args = new BrowseAbsetzenArgs(DateTimeOffset.Now, string.Empty);

            await RequestViewAction(args);

            if (args.Chosen)
            {
                // Snapshot of the six fields this command changes, restored one by one if the
                // write fails.
                DateTimeOffset? oldbis = pl.BO.Bis;
                int? oldabg = pl.BO.AbgesetztID;
                DateTimeOffset? oldabgdat = pl.BO.AbgesetztDatum;
                string oldabgbem = pl.BO.AbgesetztBemerkung;
                int? oldmodby = pl.BO.ModifiedBy;
                DateTimeOffset? oldmodon = pl.BO.ModifiedOn;

                pl.BO.Bis = args.AbsetzenDate;
                pl.BO.AbgesetztID = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                pl.BO.AbgesetztDatum = args.AbsetzenDate;
                pl.BO.AbgesetztBemerkung = args.Bemerkung;
                pl.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                // DateTime.Now converts implicitly to a DateTimeOffset with the local offset. A
                // later refresh then merges fetched data only if the backend copy is newer than
                // this value.
                pl.BO.ModifiedOn = DateTime.Now;

                var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegeleistung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, null);

                if (result == null || result.HasError)
                {
                    // On a failed write the message is shown first and the fields are reset
                    // afterwards; EnableDisable is skipped on this path.
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(result?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);

                    pl.BO.Bis = oldbis;
                    pl.BO.AbgesetztID = oldabg;
                    pl.BO.AbgesetztDatum = oldabgdat;
                    pl.BO.AbgesetztBemerkung = oldabgbem;
                    pl.BO.ModifiedBy = oldmodby;
                    pl.BO.ModifiedOn = oldmodon;

                    return;
                }
            }

            // Runs after a successful write and also after a cancelled dialog.
            EnableDisable();
        }

        /// <summary>
        /// Ends early an entry that already has an end date. The dialog receives the current time
        /// and the current Bis. The chosen date replaces Bis and becomes VorzeitigDatum, while the
        /// Abgesetzt fields stay untouched.
        /// </summary>
        private async void OnVorzeitigAbsetzenCommand(PflegeleistungAdapter item)
        {
            if (item == null || PflegeleistungList.FirstOrDefault(x => x == item) == null) return;

            PflegeleistungBO pl = item.Item;

            if (!pl.Bis.HasValue) return;

            // For example, with Bis one hour ago the command returns; with Bis tomorrow the dialog
            // opens. VorzeitigAbsetzenEnabled uses a matching test on Bis.
            if (pl.Bis.Value < DateTimeOffset.Now) return;

            var args = new BrowseVorzeitigAbsetzenArgs(DateTimeOffset.Now, pl.Bis.Value, string.Empty, false, 0, string.Empty);

            await RequestViewAction(args);

            if (args.Chosen)
            {
                // Snapshot for rollback, as in OnAbsetzenCommand, but covering the Vorzeitig
                // fields.
                DateTimeOffset? oldbis = pl.BO.Bis;
                int? oldvabg = pl.BO.VorzeitigID;
                DateTimeOffset? oldvabgdat = pl.BO.VorzeitigDatum;
                string oldvabgbem = pl.BO.VorzeitigBemerkung;
                int? oldmodby = pl.BO.ModifiedBy;
                DateTimeOffset? oldmodon = pl.BO.ModifiedOn;

                pl.BO.Bis = args.AbsetzenDate;
                pl.BO.VorzeitigID = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                pl.BO.VorzeitigDatum = args.AbsetzenDate;
                pl.BO.VorzeitigBemerkung = args.Bemerkung;
                pl.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                pl.BO.ModifiedOn = DateTime.Now;

                var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegeleistung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, null);

                if (result == null || result.HasError)
                {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(result?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);

                    pl.BO.Bis = oldbis;
                    pl.BO.VorzeitigID = oldvabg;
                    pl.BO.VorzeitigDatum = oldvabgdat;
                    pl.BO.VorzeitigBemerkung = oldvabgbem;
                    pl.BO.ModifiedBy = oldmodby;
                    pl.BO.ModifiedOn = oldmodon;

                    return;
                }
            }

            EnableDisable();
        }

        /// <summary>
        /// Sets or clears the entry's ReiterTypID. A confirmed choice with a value is written at
        /// once. A confirmed choice without a value clears the current ReiterTypID after a yes/no
        /// question, and does nothing if none is set.
        /// </summary>
        private async void OnReiterCommand(PflegeleistungAdapter item)
        {
            if (item == null) return;

            var args = new BrowseReiterTypArgs(item.Item.BO.ReiterTypID);

            await RequestViewAction(args);

            if (args.Chosen)
            {
                if (args.ReiterTypID.HasValue)
                {
                    item.Item.BO.ReiterTypID = args.ReiterTypID;

                    var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegeleistung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, null);

                    if (result == null || result.HasError) return;

                    // Merging result.Payload brings the adapter's BO in line with what the write
                    // returned.
                    item.Item.BO.Merge(result.Payload.BO);
                }
                else
                {
                    if (!item.Item.BO.ReiterTypID.HasValue) return;

                    var userres = await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), string.Empty, MessageButton.YesNo);

                    // Any answer other than Yes leaves the entry unchanged.
                    if (userres != MessageResult.Yes) return;

                    item.Item.BO.ReiterTypID = null;

                    var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegeleistung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, null);

                    if (result == null || result.HasError) return;

                    item.Item.BO.Merge(result.Payload.BO);
                }
            }

            EnableDisable();
        }

        /// <summary>
        /// Soft delete: the entry is written back with IsActive false and a deletion note, and it
        /// is taken out of the collection only after the write succeeds.
        /// </summary>
        private async void OnDeleteCommand(PflegeleistungAdapter item)
        {
            if (item == null || PflegeleistungList.FirstOrDefault(x => x == item) == null) return;

            var args = new BrowseLoschBemerkungArgs(string.Empty);

            await RequestViewAction(args);

            if (args.Chosen)
            {
                item.Item.BO.IsActive = false;
                item.Item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                item.Item.BO.ModifiedOn = DateTime.Now;
                // The note joins the local time in general format, the user's Kuerzel2 and the
                // remark, separated by single spaces.
                item.Item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

                var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegeleistung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, null);

                if (result == null || result.HasError) return;

                PflegeleistungList.Remove(item);

                // EnableDisable runs only on success here, unlike OnAbsetzenCommand, where it also
                // runs after a cancelled dialog.
                EnableDisable();
            }
        }

        /// <summary>
        /// Resets the page and row commands, then derives each row's action flags from the command
        /// states and the entry's BO. Edit needs an active entry without Bis. Stop additionally
        /// needs no AbgesetztID or AbgesetztDatum. Early stop needs an active entry whose Bis lies
        /// in the future and no Vorzeitig fields. Reiter needs only an active entry. Delete follows
        /// DeleteCommand rather than EditCommand.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = false;

            AddCommand.Enabled = false;
            OpenCommand.Enabled = false;
            EditCommand.Enabled = false;
            AbsetzenCommand.Enabled = false;
            VorzeitigAbsetzenCommand.Enabled = false;
            ReiterCommand.Enabled = false;
            DeleteCommand.Enabled = false;

            // The flags are recomputed for every adapter on each call, so a change to Bis or
            // IsActive shows on a row only after the next EnableDisable.
            foreach (PflegeleistungAdapter item in PflegeleistungList)
            {
                item.EditEnabled = EditCommand.Enabled && item.Item.BO.IsActive && !item.Item.BO.Bis.HasValue;
                item.AbsetzenEnabled = EditCommand.Enabled && item.Item.BO.IsActive && !item.Item.BO.Bis.HasValue && !item.Item.BO.AbgesetztID.HasValue && !item.Item.BO.AbgesetztDatum.HasValue;
                item.VorzeitigAbsetzenEnabled = EditCommand.Enabled && item.Item.BO.IsActive && item.Item.BO.Bis.HasValue && item.Item.BO.Bis.Value > DateTimeOffset.Now && !item.Item.BO.VorzeitigID.HasValue && !item.Item.BO.VorzeitigDatum.HasValue;
                item.ReiterEnabled = EditCommand.Enabled && item.Item.BO.IsActive;
                item.DeleteEnabled = DeleteCommand.Enabled && item.Item.BO.IsActive;
            }
        }
        #endregion

        #region inner classes

        /// <summary>
        /// Wraps one PflegeleistungBO for a list row. It carries the row's action flags, set by
        /// OnEnableDisable, and the per-shift quantities shown in the table columns.
        /// </summary>
        [DataContract]
        public class PflegeleistungAdapter : ItemAdapter<PflegeleistungBO>
        {
            /// <summary>
            /// Row action flags, written by OnEnableDisable; each raises a change only when its
            /// value differs.
            /// </summary>
            private bool _editEnabled;
            private bool _absetzenEnabled;
            private bool _vorzeitigAbsetzenEnabled;
            private bool _reiterEnabled;
            private bool _deleteEnabled;

            public PflegeleistungAdapter(PflegeleistungBO adaptedbo) : base(adaptedbo, false)
            {
            }

            [DataMember]
            public bool EditEnabled
            {
                get => _editEnabled;
                set
                {
                    if (value == EditEnabled) return;

                    _editEnabled = value;

                    OnPropertyChanged();
                }
            }

            [DataMember]
            public bool AbsetzenEnabled
            {
                get => _absetzenEnabled;
                set
                {
                    if (value == AbsetzenEnabled) return;

                    _absetzenEnabled = value;

                    OnPropertyChanged();
                }
            }

            [DataMember]
            public bool VorzeitigAbsetzenEnabled
            {
                get => _vorzeitigAbsetzenEnabled;
                set
                {
                    if (value == VorzeitigAbsetzenEnabled) return;

                    _vorzeitigAbsetzenEnabled = value;

                    OnPropertyChanged();
                }
            }

            [DataMember]
            public bool ReiterEnabled
            {
                get => _reiterEnabled;
                set
                {
                    if (value == ReiterEnabled) return;

                    _reiterEnabled = value;

                    OnPropertyChanged();
                }
            }

            [DataMember]
            public bool DeleteEnabled
            {
                get => _deleteEnabled;
                set
                {
                    if (value == DeleteEnabled) return;

                    _deleteEnabled = value;

                    OnPropertyChanged();
                }
            }

            /// <summary>
            /// Quantity from the planned time table for the shift whose MediSort equals
            /// schichtseqnr. It finds that shift's ID in SchichtCache, then the first ZeitTabelle
            /// entry with that SchichtID, and returns "-" if either lookup fails.
            /// </summary>
            string GetZTMenge(int schichtseqnr)
            {
                var moschichtid = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == schichtseqnr)?.ID;

                if (moschichtid != null)
                {
                    var zt = Item.PlanDescriptor.ZeitTabelle.FirstOrDefault(x => x.SchichtID == moschichtid.Value);

                    if (zt != null)
                    {
                        return zt.Menge.ToString();
                    }
                }

                return "-";
            }

            /// <summary>
            /// Like GetZTMenge, but reads CustomTabelle and considers only entries whose Von falls
            /// on today's local date. For example, with schichtseqnr 2 and only an entry for shift
            /// 2 dated yesterday, the result is "-".
            /// </summary>
            string GetCustomMenge(int schichtseqnr)
            {
                var today = DateTime.Now.Date;

                var moschichtid = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == schichtseqnr)?.ID;

                if (moschichtid != null)
                {
                    var zt = Item.PlanDescriptor.CustomTabelle.FirstOrDefault(x => x.SchichtID == moschichtid.Value && x.Von.ExtractLocalDate() == today);

                    if (zt != null)
                    {
                        return zt.Menge.ToString();
                    }
                }

                return "-";
            }

            /// <summary>
            /// Quantity for MediSort 1: Tabelle entries read the time table, Custom entries read
            /// today's custom table, and all other planning types show "-". Menge2 to Menge6 do the
            /// same for MediSort 2 to 6.
            /// </summary>
            public string Menge1 { get { int seqnr = 1; if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle) return GetZTMenge(seqnr); if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom) return GetCustomMenge(seqnr); return "-"; } }
            public string Menge2 { get { int seqnr = 2; if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle) return GetZTMenge(seqnr); if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom) return GetCustomMenge(seqnr); return "-"; } }
            public string Menge3 { get { int seqnr = 3; if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle) return GetZTMenge(seqnr); if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom) return GetCustomMenge(seqnr); return "-"; } }
            public string Menge4 { get { int seqnr = 4; if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle) return GetZTMenge(seqnr); if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom) return GetCustomMenge(seqnr); return "-"; } }
            public string Menge5 { get { int seqnr = 5; if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle) return GetZTMenge(seqnr); if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom) return GetCustomMenge(seqnr); return "-"; } }
            public string Menge6 { get { int seqnr = 6; if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle) return GetZTMenge(seqnr); if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom) return GetCustomMenge(seqnr); return "-"; } }

            /// <summary>
            /// Same captions as the page's Menge1Caption to Menge6Caption, so row templates can
            /// bind them from the row itself.
            /// </summary>
            public string Menge1Caption
            {
                get
                {
                    if (DORRIVIKApplicationSource.IsDesignMode) return "Mo";

                    var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 1);

                    return sch != null ? sch.BO.Kuerzel : null;
                }
            }

            public string Menge2Caption
            {
                get
                {
                    if (DORRIVIKApplicationSource.IsDesignMode) return "Vm";

                    var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 2);

                    return sch != null ? sch.BO.Kuerzel : null;
                }
            }

            public string Menge3Caption
            {
                get
                {
                    if (DORRIVIKApplicationSource.IsDesignMode) return "Mi";

                    var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 3);

                    return sch != null ? sch.BO.Kuerzel : null;
                }
            }

            public string Menge4Caption
            {
                get
                {
                    if (DORRIVIKApplicationSource.IsDesignMode) return "Nm";

                    var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 4);

                    return sch != null ? sch.BO.Kuerzel : null;
                }
            }

            public string Menge5Caption
            {
                get
                {
                    if (DORRIVIKApplicationSource.IsDesignMode) return "Ab";

                    var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 5);

                    return sch != null ? sch.BO.Kuerzel : null;
                }
            }

            public string Menge6Caption
            {
                get
                {
                    if (DORRIVIKApplicationSource.IsDesignMode) return "Na";

                    var sch = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 6);

                    return sch != null ? sch.BO.Kuerzel : null;
                }
            }
        }

        #endregion
    }

}
