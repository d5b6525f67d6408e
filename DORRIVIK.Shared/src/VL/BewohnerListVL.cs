/*
 * Backs the resident list screen. On load it chooses a house and station from the user's last or
 * default settings, loads resident statuses, residents and their observations from the core
 * backend, and copies the residents into the application-wide CurrentBewohnerList. The residents
 * are shown through a CollectionView whose filter and sort are rebuilt whenever status, search
 * text or sort order change. Filter choices are written back to the current user record through
 * SaveSettings. When the app runs occasionally connected, background preloads are then scheduled
 * for the listed residents. Local changes to single residents or statuses are merged into the
 * lists already held.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// View logic for the resident list. Holds the loaded and filtered resident lists, the
    /// observation list and the filter state (house, station, status, search text, sort order,
    /// recent-only mode).
    /// </summary>
    public class BewohnerListVL : DORRIVIKViewLogicBase
    {
        #region constructor

        public BewohnerListVL()
        {

        }

        #endregion

        #region caption

        /// <summary>
        /// Looks up the "Caption" translation and falls back to "Resident list".
        /// </summary>
        public override string Caption
        {
            get
            {
                return GetStringTranslation("Caption", "Resident list");
            }
        }

        #endregion

        #region EDKMVLBase overrides

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// Called when a locally stored list changes. Only resident lists trigger a reload. On an
        /// empty list the refresh is followed by scheduling the preload. On a filled list the
        /// refresh merges changes into the existing items.
        /// </summary>
        protected override async void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(BewohnerBO))
            {
                if (this.BewohnerList.Count == 0)
                {
                    this.LongActionAsync(async () =>
                    {
                        await this.RefreshBewohnersAsync();

                        this.SchedulePreloadDataIfNecessary();
                    });
                }
                else
                {
                    this.LongActionAsync(this.RefreshBewohnersAsync);
                }
            }
        }

        /// <summary>
        /// Applies a single locally changed object to the item already held with the same GlobalID.
        /// The exact-type comparison means only objects whose runtime type is BewohnerBO or
        /// LookUpItemBO are merged, and an object not yet in the list is ignored.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null) return;

            if (BO.GetType() == typeof(BewohnerBO))
            {
                BewohnerBO bewohner = this.BewohnerList.FirstOrDefault(x => x.BO.GlobalID == ((BewohnerBO)BO).BO.GlobalID);
                if (bewohner != null)
                {
                    bewohner.BO.Merge(((BewohnerBO)BO).BO);
                }
            }

            if (BO.GetType() == typeof(LookUpItemBO))
            {
                LookUpItemBO lu = this.BewohnerStatusList.FirstOrDefault(x => x.BO.GlobalID == ((LookUpItemBO)BO).BO.GlobalID);
                if (lu != null)
                {
                    lu.BO.Merge(((LookUpItemBO)BO).BO);
                }
            }
        }


        /// <summary>
        /// Startup sequence: read the recent-only parameter, pick the house, then the station
        /// within that house, then load data. Two paths follow. In recent-only mode the status list
        /// is emptied and only recent residents are shown. Otherwise statuses, the saved status and
        /// the saved sort order are restored and then saved back. Either way the preload is
        /// scheduled last, because it reads the CurrentBewohnerList filled here.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // Verifica se è necessario mostrare solo la lista degli ospiti recenti
            int orec = 0;
            // A missing or non-numeric value leaves orec at 0. The parameter can switch
            // recent-only mode on, but this method never switches it off.
            Int32.TryParse(this.Parameters["OnlyRecent"], out orec);
            if (orec != 0)
            {
                this.OnlyRecent = true;
            }

            // pre impostazione del filtro casa => ultima casa, oppure casa di default
            this.CurrentHaus = DORRIVIKApplicationSource.Application.HausCache.ActiveItems.ToList().OrderBy(x => x.BO.Name).FirstOrDefault(x => x.BO.Name == DORRIVIKApplicationSource.Application.CurrentUser.BO.LastHaus);

            // The last house is matched by name among active houses. If nothing matches, the
            // user's default house ID is tried, and with no default the first active house by name
            // is used. The result is stored as LastHaus so the name-based lookup finds it next
            // time.
            if (this.CurrentHaus == null)
            {
                if (DORRIVIKApplicationSource.Application.CurrentUser.BO.DefaultHausID.HasValue)
                {
                    this.CurrentHaus = DORRIVIKApplicationSource.Application.HausCache.ActiveItems.ToList().OrderBy(x => x.BO.Name).FirstOrDefault(x => x.ID == DORRIVIKApplicationSource.Application.CurrentUser.BO.DefaultHausID.Value);
                }
                else
                {
                    this.CurrentHaus = DORRIVIKApplicationSource.Application.HausCache.ActiveItems.ToList().OrderBy(x => x.BO.Name).FirstOrDefault();
                }

                if (this.CurrentHaus != null)
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastHaus = this.CurrentHaus.BO.Name;
                }
            }


            // pre impostazione del filtro stazione => ultima stazione, oppure stazione di default
            this.CurrentStation = DORRIVIKApplicationSource.Application.StationCache.ActiveItems.ToList().OrderBy(x => x.BO.Name).FirstOrDefault(x => this.CurrentHaus != null && x.BO.HausID == this.CurrentHaus.ID && x.BO.Name == DORRIVIKApplicationSource.Application.CurrentUser.BO.LastStation);

            // Fallback order mirrors the house: the default station ID if it belongs to the house,
            // otherwise the first station of the house by name.
            if (this.CurrentStation == null && this.CurrentHaus != null)
            {
                if (DORRIVIKApplicationSource.Application.CurrentUser.BO.DefaultStationID.HasValue)
                {
                    this.CurrentStation = DORRIVIKApplicationSource.Application.StationCache.ActiveItems.ToList().OrderBy(x => x.BO.Name).FirstOrDefault(x => x.BO.HausID == this.CurrentHaus.ID && x.ID == DORRIVIKApplicationSource.Application.CurrentUser.BO.DefaultStationID.Value);
                }
                else
                {
                    this.CurrentStation = DORRIVIKApplicationSource.Application.StationCache.ActiveItems.ToList().OrderBy(x => x.BO.Name).FirstOrDefault(x => x.BO.HausID == this.CurrentHaus.ID);
                }

                if (this.CurrentStation != null)
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastStation = this.CurrentStation.BO.Name;
                }
            }


            // The filtered view's source sync is paused while BewohnerList is cleared and
            // refilled, and resumed after both branches.
            this.PauseSync();

            if (OnlyRecent)
            {
                // Recent-only mode uses no status filter, so the status list is emptied and
                // UpdateBewohnersFilter clears filter and sort in this mode.
                this.BewohnerStatusList.Clear();

                var res = await this.LoadBewohners();

                this.BewohnerList.Clear();
                foreach (var x in res.Item1)
                {
                    this.BewohnerList.Add(x);
                }

                // The app-wide list is kept as a copy of BewohnerList after every load or refresh.
                // SchedulePreloadDataIfNecessary and other screens read it.
                DORRIVIKApplicationSource.Application.CurrentBewohnerList.Clear();
                DORRIVIKApplicationSource.Application.CurrentBewohnerList.AddRange(this.BewohnerList);

                this.BewohnerBeobachtungList.Clear();
                foreach (var x in res.Item2)
                {
                    this.BewohnerBeobachtungList.Add(x);
                }
            }
            else
            {
                var bwstatuses = await this.LoadBewStatuses();

                LookUpItemBO bwstatus = null;
                if (!String.IsNullOrEmpty(DORRIVIKApplicationSource.Application.CurrentUser.BO.LastBewohnerStatus))
                {
                    // The saved status is matched by its short code. An empty saved value or an
                    // unknown code leaves bwstatus null, meaning no status filter.
                    bwstatus = bwstatuses.FirstOrDefault(x => x.BO.KurzBezeichnung == DORRIVIKApplicationSource.Application.CurrentUser.BO.LastBewohnerStatus);
                }

                // The status list is filled before the status is assigned. The
                // CurrentBewohnerStatus setter rebuilds the filter and saves settings, but only
                // when the value differs from the current one.
                BewohnerStatusList.Clear();
                BewohnerStatusList.AddRange(bwstatuses);
                this.CurrentBewohnerStatus = bwstatus;

                var res = await this.LoadBewohners();

                this.BewohnerList.Clear();
                this.BewohnerList.AddRange(res.Item1);

                DORRIVIKApplicationSource.Application.CurrentBewohnerList.Clear();
                DORRIVIKApplicationSource.Application.CurrentBewohnerList.AddRange(this.BewohnerList);

                this.BewohnerBeobachtungList.Clear();
                this.BewohnerBeobachtungList.AddRange(res.Item2);

                // Restores the sort order. "Lastname" and "Zimmer" are the two values SaveSettings
                // writes; any other value, including empty, falls back to sorting by last name.
                string bwbo = DORRIVIKApplicationSource.Application.CurrentUser.BO.LastBewohnerOrder;
                if (!String.IsNullOrEmpty(bwbo) && bwbo == "Lastname")
                {
                    this.OrderByLastname = true;
                }
                else if (!String.IsNullOrEmpty(bwbo) && bwbo == "Zimmer")
                {
                    this.OrderByZimmerNr = true;
                }
                else
                {
                    this.OrderByLastname = true;
                }

                // Writes the house, station, status and order chosen above back to the user
                // record.
                await this.SaveSettings();

            }

            this.ResumeSync();

            await this.SchedulePreloadDataIfNecessary();

        }

        /// <summary>
        /// Runs only in occasionally-connected mode. It schedules the care record preload when the
        /// resident menu contains one of the two LEISTUNGSNACHWEIS views. The reports refresh is
        /// scheduled when the account's MaxApiVersion is at least V8. Both use CurrentBewohnerList,
        /// so that list must be filled first: the first by resident ID, the second by GlobalID.
        /// </summary>
        private async Task SchedulePreloadDataIfNecessary()
        {
            if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                var res = await DORRIVIKApplicationSource.Application.CoreBackend.GetBewohnerMenuItems(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, true);
                if (res.Payload.Any(x => x.BO.ViewID == "LEISTUNGSNACHWEIS" || x.BO.ViewID == "LEISTUNGSNACHWEIS2"))
                {
                    await DORRIVIKApplicationSource.Application.CoreBackend.SchedulePflegenachweisPreload(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, DORRIVIKApplicationSource.Application.CurrentBewohnerList.Select(x => x.ID).ToList());
                }

                if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V8)
                {
                    await DORRIVIKApplicationSource.Application.CoreBackend.ScheduleDownloadedReportsRefresh(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, DORRIVIKApplicationSource.Application.CurrentBewohnerList.Select(x => x.GlobalID).ToList());
                }

            }

        }

        /// <summary>
        /// Refresh merges fresh data into the existing lists instead of replacing them, with view
        /// sync paused meanwhile.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            this.PauseSync();

            await RefreshBewohnersAsync();


            this.ResumeSync();
        }

        /// <summary>
        /// Reloads residents and observations and syncs them into the held collections by GlobalID.
        /// An item is merged only when the loaded copy has a strictly newer ModifiedOn. Equal
        /// timestamps keep the local object as is. The app-wide list is then rebuilt from
        /// BewohnerList.
        /// </summary>
        protected async Task RefreshBewohnersAsync()
        {
            var newitems = await this.LoadBewohners();

            await this.BewohnerList.SyncListUILazyAsync(newitems.Item1, x => x.GlobalID, (target, source) => { if (target.BO.ModifiedOn < source.BO.ModifiedOn) target.BO.Merge(source.BO); }, null);
            await this.BewohnerBeobachtungList.SyncListUILazyAsync(newitems.Item2, x => x.GlobalID, (target, source) => { if (target.BO.ModifiedOn < source.BO.ModifiedOn) target.BO.Merge(source.BO); }, null);

            DORRIVIKApplicationSource.Application.CurrentBewohnerList.Clear();
            DORRIVIKApplicationSource.Application.CurrentBewohnerList.AddRange(this.BewohnerList);
        }

        /// <summary>
        /// Returns residents for the current house and station plus their observations. A failed
        /// resident call returns two empty lists. Observations are only requested after residents
        /// load, and a failed observation call still returns the residents with an empty
        /// observation list.
        /// </summary>
        private async Task<(List<BewohnerBO>, List<BewohnerBeobachtungBO>)> LoadBewohners()
        {
            var res = await DORRIVIKApplicationSource.Application.CoreBackend.GetBewohners(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, this.CurrentHaus, this.CurrentStation, true);

            if (res == null || res.HasError)
            {
                return (new List<BewohnerBO>(), new List<BewohnerBeobachtungBO>());
            }

            var res2 = new List<BewohnerBeobachtungBO>();
            // Observations are requested for every loaded resident ID as of now, before the
            // recent-only reduction below.
            var resbeo = await DORRIVIKApplicationSource.Application.CoreBackend.GetBewohnerBeobachtungs(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, res.Payload.Select(x => x.ID).ToList(), DateTimeOffset.Now, true);
            if (resbeo != null && !resbeo.HasError)
            {
                res2.AddRange(resbeo.Payload);
            }

            if (this.OnlyRecent)
            {
                // Join keeps the order of RecentBewohner and drops recent IDs not in the loaded
                // residents. For example, recent IDs [7, 3, 9] with loaded residents 3 and 7 yield
                // residents 7 then 3.
                var res1 = DORRIVIKApplicationSource.Application.RecentBewohner.Join(res.Payload, x => x, y => y.ID, (id, b) => b).ToList();

                return (res1, res2);
            }
            else
            {
                var res1 = new List<BewohnerBO>(res.Payload);

                return (res1, res2);
            }
        }

        /// <summary>
        /// Loads the resident status lookup items sorted by Bezeichnung. An error or null result
        /// gives an empty list.
        /// </summary>
        private async Task<List<LookUpItemBO>> LoadBewStatuses()
        {
            var res = await DORRIVIKApplicationSource.Application.CoreBackend.GetLookUpItems(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, LookUpTypeEnum.BewohnerStatus, true);

            if (res == null || res.HasError)
            {
                return new List<LookUpItemBO>();
            }

            List<LookUpItemBO> bewstatus = new List<LookUpItemBO>(res.Payload.OrderBy(x => x.BO.Bezeichnung));

            return bewstatus;
        }

        /// <summary>
        /// Only the selected status's GlobalID is saved, and nothing is stored when no status is
        /// selected.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            if (this._currentBewohnerStatus != null)
            {
                storage.Set("CurrentBewohnerStatusID", this._currentBewohnerStatus.GlobalID);
            }
        }

        /// <summary>
        /// Restores the status from the saved GlobalID against the current status list; no match
        /// leaves it null. The field is set directly, so the setter's notification and SaveSettings
        /// do not run. The filter is rebuilt explicitly instead.
        /// </summary>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            Guid tmpid = storage.Get<Guid>("CurrentBewohnerStatusID");
            this._currentBewohnerStatus = this.BewohnerStatusList.FirstOrDefault(x => x.GlobalID == tmpid);

            this.UpdateBewohnersFilter();
        }



        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Default "0" keeps recent-only mode off unless a caller overrides the parameter.
            this.Parameters.Add("OnlyRecent", "0");
        }

        /// <summary>
        /// Commands are stored by key; the properties below retrieve them by the same keys and cast
        /// them.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            this.Commands.Add(new PageCommand<BewohnerBO>("OpenBewohnerCommand", this.OnOpenBewohner));
            this.Commands.Add(new PageCommand("FilterSettingsCommand", this.OnFilterSettings));
            // The lambda starts the reload without awaiting it.
            this.Commands.Add(new PageCommand("ReloadBWListCommand", () => this.OnReloadBWList()));
        }

        public PageCommand<BewohnerBO> OpenBewohnerCommand
        {
            get
            {
                return (PageCommand<BewohnerBO>)this.Commands.FirstOrDefault(x => x.Key == "OpenBewohnerCommand");
            }
        }

        public PageCommand FilterSettingsCommand
        {
            get
            {
                return (PageCommand)this.Commands.FirstOrDefault(x => x.Key == "FilterSettingsCommand");
            }
        }

        public PageCommand ReloadBWListCommand
        {
            get
            {
                return (PageCommand)this.Commands.FirstOrDefault(x => x.Key == "ReloadBWListCommand");
            }
        }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            this.FeatureStates.Add(new FeatureState("XxxxFS"));
        }

        public FeatureState XxxxFS
        {
            get
            {
                return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "XxxxFS");
            }
        }


        #endregion

        #region queried properties

        private ObservableCollection<BewohnerBO> _bewohnerList = new ObservableCollection<BewohnerBO>();
        /// <summary>
        /// Source collection of FilteredBewohnerList. Loads and refreshes change its contents in
        /// place rather than replacing the instance.
        /// </summary>
        protected ObservableCollection<BewohnerBO> BewohnerList
        {
            get { return _bewohnerList; }
            set
            {
                if (value == _bewohnerList) return;
                _bewohnerList = value;
                this.OnPropertyChanged("BewohnerList");
            }
        }

        private ObservableCollection<BewohnerBeobachtungBO> _bewohnerBeobachtungList = new ObservableCollection<BewohnerBeobachtungBO>();
        public ObservableCollection<BewohnerBeobachtungBO> BewohnerBeobachtungList
        {
            get { return _bewohnerBeobachtungList; }
            protected set
            {
                if (value == _bewohnerBeobachtungList) return;
                _bewohnerBeobachtungList = value;
                this.OnPropertyChanged("BewohnerBeobachtungList");
            }
        }


        /// <summary>
        /// Created once on first access, under the lock, over the BewohnerList instance of that
        /// moment; later calls return the same view.
        /// </summary>
        private CollectionView<BewohnerBO> _filteredBewohnerList;
        private object _filteredBewohnerList_lock = new object();

        /// <summary>
        /// Bewohner Liste (gefiltert)
        /// </summary>
        public CollectionView<BewohnerBO> FilteredBewohnerList
        {
            get
            {
                lock (_filteredBewohnerList_lock)
                {
                    if (_filteredBewohnerList == null)
                    {
                        _filteredBewohnerList = new CollectionView<BewohnerBO>(this.BewohnerList);
                    }
                    return _filteredBewohnerList;
                }
            }
        }

        /// <summary>
        /// Eingestellte Haus/Station als String
        /// </summary>
        public string HausStationInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (this.CurrentHaus != null)
                {
                    sb.Append(this.CurrentHaus.BO.Name);
                }
                else
                {
                    sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_AllHauses", "(all houses)"));
                }
                sb.Append(" / ");
                if (this.CurrentStation != null)
                {
                    sb.Append(this.CurrentStation.BO.Name);
                }
                else
                {
                    sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_AllStations", "(all stations)"));
                }

                return sb.ToString();
            }

        }

        [ViewLogicState]
        private HausBO _currentHaus = null;

        /// <summary>
        /// Aktuelle Haus
        /// </summary>
        public HausBO CurrentHaus
        {
            get
            {
                return _currentHaus;
            }
            // Changes are ignored once the view logic is Finished. HausStationInfo is re-raised
            // because its text depends on this value.
            set
            {
                if (value == this.CurrentHaus || this.Status == EnumViewLogicState.Finished) return;

                _currentHaus = value;
                this.OnPropertyChanged("CurrentHaus");
                this.OnPropertyChanged("HausStationInfo");
            }
        }

        [ViewLogicState]
        private StationBO _currentStation = null;

        /// <summary>
        /// Aktuelle Station
        /// </summary>
        public StationBO CurrentStation
        {
            get
            {
                return _currentStation;
            }
            // Same rules as CurrentHaus: ignored when Finished, and HausStationInfo is re-raised.
            set
            {
                if (value == this.CurrentStation || this.Status == EnumViewLogicState.Finished) return;

                _currentStation = value;
                this.OnPropertyChanged("CurrentStation");
                this.OnPropertyChanged("HausStationInfo");
            }
        }

        private ObservableCollection<LookUpItemBO> _bewohnerStatusList = new ObservableCollection<LookUpItemBO>();
        /// <summary>
        /// Lista mit Bewohner Status
        /// </summary>
        [ViewLogicState]
        public ObservableCollection<LookUpItemBO> BewohnerStatusList
        {
            get { return _bewohnerStatusList; }
            // Unlike the other setters, this one has no equality check and raises the notification
            // on every assignment.
            protected set
            {
                _bewohnerStatusList = value;
                this.OnPropertyChanged("BewohnerStatusList");
            }
        }

        private LookUpItemBO _currentBewohnerStatus = null;
        /// <summary>
        /// Aktuelle Bewohner Status
        /// </summary>
        public LookUpItemBO CurrentBewohnerStatus
        {
            get
            {
                return _currentBewohnerStatus;
            }
            // A change rebuilds the filter and saves settings. Both steps are skipped when no
            // application instance exists, so only the change notification is raised.
            set
            {
                if (value == this.CurrentBewohnerStatus || this.Status == EnumViewLogicState.Finished) return;

                _currentBewohnerStatus = value;
                this.OnPropertyChanged("CurrentBewohnerStatus");

                if (DORRIVIKApplicationSource.Application == null) return;

                this.UpdateBewohnersFilter();
                this.SaveSettings();
            }
        }

        private bool _onlyRecent = false;
        /// <summary>
        /// Zeige nur die letzte Bewohner
        /// </summary>
        [ViewLogicState]
        public bool OnlyRecent
        {
            get { return _onlyRecent; }
            set
            {
                if (value == this.OnlyRecent) return;
                _onlyRecent = value;
                this.OnPropertyChanged("OnlyRecent");
            }
        }



        [ViewLogicState]
        private string _fullTextSearch = string.Empty;
        /// <summary>
        /// Volltext suchen nach Zimmer/Name
        /// </summary>
        public string FullTextSearch
        {
            get
            {
                return _fullTextSearch;
            }
            // Every change of the search text rebuilds the filter immediately.
            set
            {
                if (value == this.FullTextSearch || this.Status == EnumViewLogicState.Finished) return;
                _fullTextSearch = value;

                this.OnPropertyChanged("FullTextSearch");
                this.UpdateBewohnersFilter();
            }
        }

        [ViewLogicState]
        private bool _orderByLastname = false;

        /// <summary>
        /// Flag, gibt an, ob nach Namen sortiert wird
        /// </summary>
        public bool OrderByLastname
        {
            get
            {
                return _orderByLastname;
            }
            // Setting true clears OrderByZimmerNr, so at most one sort flag is set. Setting both
            // false leaves the list unsorted.
            set
            {
                if (value == this.OrderByLastname || this.Status == EnumViewLogicState.Finished) return;

                _orderByLastname = value;
                this.OnPropertyChanged("OrderByLastname");

                if (_orderByLastname)
                {
                    this.OrderByZimmerNr = false;
                }

                if (DORRIVIKApplicationSource.Application == null) return;

                this.UpdateBewohnersFilter();
            }
        }

        [ViewLogicState]
        private bool _orderByZimmerNr = false;

        /// <summary>
        /// Flag, gibt an, ob nach Zimmernr. sortiert wird
        /// </summary>
        public bool OrderByZimmerNr
        {
            get
            {
                return _orderByZimmerNr;
            }
            // Mirror of OrderByLastname: setting true clears OrderByLastname. The nested set hits
            // the equality check there, so the two setters do not loop.
            set
            {
                if (value == this.OrderByZimmerNr || this.Status == EnumViewLogicState.Finished) return;

                _orderByZimmerNr = value;
                this.OnPropertyChanged("OrderByZimmerNr");

                if (_orderByZimmerNr)
                {
                    this.OrderByLastname = false;
                }

                if (DORRIVIKApplicationSource.Application == null) return;

                this.UpdateBewohnersFilter();
            }
        }

        [ViewLogicState]
        private string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if (value == _errorMessage) return;
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Rebuilds filter and sort on the filtered view from the current state. Recent-only mode
        /// clears both, so recent residents keep their loaded order.
        /// </summary>
        private async Task UpdateBewohnersFilter()
        {
            if (OnlyRecent)
            {
                this.FilteredBewohnerList.Filter = null;
                this.FilteredBewohnerList.OrderBy = null;
            }
            else
            {
                Predicate<BewohnerBO> statuscond;
                if (this.CurrentBewohnerStatus != null)
                {
                    // With a status selected, residents without any status are excluded.
                    statuscond = b => (!b.BO.Status.HasValue ? false : b.BO.Status.Value == this.CurrentBewohnerStatus.ID);
                }
                else
                {
                    statuscond = b => true;
                }

                Predicate<BewohnerBO> fulltextcond;
                // Search is case-insensitive because both sides are lowercased. For example "mei"
                // matches last name "Meier" or room "Mei 2". An empty search matches every
                // resident.
                var matchtext = this.FullTextSearch?.ToLower();

                if (string.IsNullOrEmpty(this.FullTextSearch))
                {
                    fulltextcond = b => true;
                }
                else
                {
                    fulltextcond = b => (!string.IsNullOrEmpty(b.BO.Vorname) && b.BO.Vorname.ToLower().Contains(matchtext)) ||
                                        (!string.IsNullOrEmpty(b.BO.Nachname) && b.BO.Nachname.ToLower().Contains(matchtext)) || (!string.IsNullOrEmpty(b.BO.Zimmer) && b.BO.Zimmer.ToLower().Contains(matchtext));
                }

                this.FilteredBewohnerList.Filter = b => statuscond(b) && fulltextcond(b);

                // Reset first so that with neither sort flag set no ordering remains.
                this.FilteredBewohnerList.OrderBy = null;
                if (this.OrderByLastname)
                {
                    this.FilteredBewohnerList.OrderBy = (b) => b.BO.Nachname;
                }
                else if (this.OrderByZimmerNr)
                {
                    // The key is room plus last name, for example room "12" and "Meier" give
                    // "12Meier". Residents in the same room are therefore ordered by last name.
                    // The key is text, so rooms compare as strings.
                    this.FilteredBewohnerList.OrderBy = (b) => b.BO.Zimmer + b.BO.Nachname;
                }
            }
        }


        private void PauseSync()
        {
            this.FilteredBewohnerList.PauseSourceSync();
        }

        private void ResumeSync()
        {
            this.FilteredBewohnerList.ResumeSourceSync();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Before opening a resident, the app-wide list is replaced by the residents currently
        /// visible after filter and sort. The chosen resident is set as current and the open event
        /// is broadcast with its ID.
        /// </summary>
        private async void OnOpenBewohner(BewohnerBO bewohner)
        {
            var res2 = await DORRIVIKApplicationSource.Application.CoreBackend.GetPflegeberichtList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohner.ID, true);

            DORRIVIKApplicationSource.Application.CurrentBewohnerList.Clear();
            DORRIVIKApplicationSource.Application.CurrentBewohnerList.AddRange(this.FilteredBewohnerList);

            DORRIVIKApplicationSource.Application.CurrentBewohner = bewohner;

            EventBroadcaster.Current.FireEvent(new OpenBewohnerEventArgs() { BewohnerID = bewohner.ID });
        }

        /// <summary>
        /// Opens the filter dialog prefilled with house, station and order (1 = last name, 2 =
        /// room), and applies the result only when the dialog sets Choosen. Apply order matters:
        /// settings are saved, the list is emptied, residents for the new house or station are
        /// reloaded, and the preload is scheduled for the new list.
        /// </summary>
        private async void OnFilterSettings()
        {
            BewohnerlistFilterSettingsArgs blfs = new BewohnerlistFilterSettingsArgs();
            if (this.CurrentHaus != null)
            {
                blfs.HausID = this.CurrentHaus.ID;
            }
            else
            {
                blfs.HausID = null;
            }
            if (this.CurrentStation != null)
            {
                blfs.StationID = this.CurrentStation.ID;
            }
            else
            {
                blfs.StationID = null;
            }
            blfs.OrderBy = (OrderByLastname ? 1 : 2);
            blfs.Choosen = false;

            await this.RequestViewAction(blfs);

            if (blfs.Choosen)
            {
                if (blfs.HausID != null)
                {
                    // Looked up in the whole house cache, not only active items. An ID that is not
                    // found leaves the house null, which shows all houses.
                    this.CurrentHaus = DORRIVIKApplicationSource.Application.HausCache.FirstOrDefault(x => x.ID == blfs.HausID.Value);
                }
                else
                {
                    this.CurrentHaus = null;
                }

                if (blfs.StationID != null)
                {
                    this.CurrentStation = DORRIVIKApplicationSource.Application.StationCache.FirstOrDefault(x => x.ID == blfs.StationID.Value);
                }
                else
                {
                    this.CurrentStation = null;
                }

                // For 1, OrderByLastname becomes true and clears OrderByZimmerNr. For 2,
                // OrderByLastname becomes false and OrderByZimmerNr becomes true. Any other value
                // leaves both false, meaning no sort.
                this.OrderByLastname = (blfs.OrderBy == 1);
                this.OrderByZimmerNr = (blfs.OrderBy == 2);

                await this.SaveSettings();

                // Emptying the list first makes the sync fill it from scratch rather than merging
                // into residents of the previous selection.
                this.BewohnerList.Clear();
                await this.OnReloadBWList();

                await this.SchedulePreloadDataIfNecessary();
            }
        }

        /// <summary>
        /// Runs the refresh as a long action with view sync paused around it.
        /// </summary>
        private async Task OnReloadBWList()
        {
            await this.LongActionAsync(async () =>
            {
                this.PauseSync();

                await RefreshBewohnersAsync();

                this.ResumeSync();
            });
        }

        /// <summary>
        /// Only when the user record could be updated from the database are the filter fields
        /// re-applied from this view and written back. House and station are stored by name,
        /// matching the name lookup in OnLoadDataAsync. With neither sort flag set,
        /// LastBewohnerOrder keeps its previous value.
        /// </summary>
        private async Task SaveSettings()
        {
            if (await DORRIVIKApplicationSource.Application.UpdateCurrentUserFromDB())
            {
                if (this.CurrentHaus != null)
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastHaus = this.CurrentHaus.BO.Name;
                }
                else
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastHaus = string.Empty;
                }
                if (this.CurrentStation != null)
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastStation = this.CurrentStation.BO.Name;
                }
                else
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastStation = string.Empty;
                }

                if (this.OrderByLastname)
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastBewohnerOrder = "Lastname";
                }
                else if (this.OrderByZimmerNr)
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastBewohnerOrder = "Zimmer";
                }

                if (this.CurrentBewohnerStatus != null)
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastBewohnerStatus = this.CurrentBewohnerStatus.BO.KurzBezeichnung;
                }
                else
                {
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.LastBewohnerStatus = string.Empty;
                }

                await DORRIVIKApplicationSource.Application.CoreBackend.WriteUser(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentUser);
            }
        }


        /// <summary>
        /// Going back is always disabled on this screen. Filter and reload are blocked while a long
        /// action or async loading runs; opening a resident stays enabled.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            this.GoBackCommand.Enabled = false;
            this.OpenBewohnerCommand.Enabled = true;
            this.FilterSettingsCommand.Enabled = (!this.LongActionInProgress && !this.AsyncLoadingInProgress);
            this.ReloadBWListCommand.Enabled = (!this.LongActionInProgress && !this.AsyncLoadingInProgress);
        }

        #endregion
    }
}
