/*
 * Edits the signed-in user's profile: the PIN and the default Haus, station and PlanungTyp.
 * OnLoadDataAsync fills three lists from application caches, fetches the user from the backend,
 * and selects the stored defaults in those lists. The station list is shown through a
 * CollectionView that the CurrentHaus setter filters to the chosen Haus, so choosing a Haus also
 * resets the station. Saving first checks the PIN against PinVerify, then copies the selections
 * into the user and writes the user back. Cache change notifications rebuild or merge into the
 * lists while the page is open.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.ObjectModel;
using DORRIVIK.Shared.Backend;
using System.Resources;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Carries no data of its own, so a receiver can only tell it apart by its type.
    /// </summary>
    public class UpdateNonbindableContentArgs : ViewRequestArgs
    {
        #region Constructor

        public UpdateNonbindableContentArgs()
        {

        }
        #endregion
    }

    public class UserProfileVL : DORRIVIKViewLogicBase
    {
        [ViewLogicState]
        private UserBO _currentUser;
        [ViewLogicState]
        private string _pinVerify;
        [ViewLogicState]
        private ObservableCollection<HausBO> _hausList = new ObservableCollection<HausBO>();
        /// <summary>
        /// Unlike the marked fields, the three selections are not marked as state; OnSaveState and
        /// OnLoadState carry them across as GlobalIDs instead.
        /// </summary>
        private HausBO _currentHaus;

        /// <summary>
        /// Created lazily by FilteredStationList as a view over _stationList, and guarded by
        /// _filteredStationList_lock.
        /// </summary>
        private CollectionView<StationBO> _filteredStationList;
        [ViewLogicState]
        private ObservableCollection<StationBO> _stationList = new ObservableCollection<StationBO>();
        private StationBO _currentStation;
        private object _filteredStationList_lock = new object();

        [ViewLogicState]
        private ObservableCollection<LookUpItemBO> _planungTypList = new ObservableCollection<LookUpItemBO>();
        private LookUpItemBO _currentPT;

        [ViewLogicState]
        private String _errorMessage;

        public UserProfileVL() : base()
        {
        }

        #region Virtual Overrides

        public override string Caption
        {
            get
            {
                return GetStringTranslation("Caption", "User profile");
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// Only the list of the changed type is rebuilt, in the background through LongActionAsync;
        /// any other type is ignored.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            if (t == typeof(HausBO))
            {
                LongActionAsync(new Action(RefreshHauses));
            }
            else if (t == typeof(StationBO))
            {
                LongActionAsync(new Action(RefreshStations));
            }
            else if (t == typeof(LookUpItemBO))
            {
                LongActionAsync(new Action(RefreshPlanungTyps));
            }
        }

        /// <summary>
        /// Merges the changed object's data into the list item with the same GlobalID, so existing
        /// selections keep pointing at the same instance. An object with no match is not added, and
        /// the exact-type checks skip derived types.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            if (BO.GetType() == typeof(HausBO))
            {
                var tmp = HausList.FirstOrDefault(x => x.BO.GlobalID == ((HausBO)BO).BO.GlobalID);

                if (tmp != null)
                {
                    tmp.BO.Merge(((HausBO)BO).BO);
                }
            }
            else if (BO.GetType() == typeof(StationBO))
            {
                var tmp = StationList.FirstOrDefault(x => x.BO.GlobalID == ((StationBO)BO).BO.GlobalID);

                if (tmp != null)
                {
                    tmp.BO.Merge(((StationBO)BO).BO);
                }
            }
            else if (BO.GetType() == typeof(LookUpItemBO))
            {
                var tmp = PlanungTypList.FirstOrDefault(x => x.BO.GlobalID == ((LookUpItemBO)BO).BO.GlobalID);

                if (tmp != null)
                {
                    tmp.BO.Merge(((LookUpItemBO)BO).BO);
                }
            }
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // CurrentUser is null when LoadUser failed or found no matching user.
            if (CurrentUser == null)
            {
                NavigateBackAsync();
            }
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // The lists must be filled before the user's stored IDs below can be matched against
            // them.
            RefreshLists();

            CurrentUser = await this.LoadUser();

            if (CurrentUser != null)
            {
                // Presetting the confirmation to the stored PIN lets verification pass until the
                // PIN itself is edited.
                PinVerify = CurrentUser.BO.PIN;

                if (CurrentUser.BO.DefaultHausID != null)
                {
                    // Setting the Haus first lets its setter filter the stations; an ID with no
                    // match leaves the Haus null.
                    CurrentHaus = HausList.FirstOrDefault(x => x.ID == CurrentUser.BO.DefaultHausID.Value);
                }
                else
                {
                    CurrentHaus = null;
                }

                if (CurrentUser.BO.DefaultStationID != null)
                {
                    // Searched in the filtered view, so a stored station that does not belong to
                    // the selected Haus resolves to null.
                    CurrentStation = FilteredStationList.FirstOrDefault(x => x.ID == CurrentUser.BO.DefaultStationID.Value);
                }
                else
                {
                    CurrentStation = null;
                }

                if (!String.IsNullOrEmpty(CurrentUser.BO.DefaultPlanungTyp))
                {
                    // PlanungTyp items are matched by ValueName, not by ID.
                    CurrentPT = PlanungTypList.FirstOrDefault(x => x.BO.ValueName == CurrentUser.BO.DefaultPlanungTyp);
                }
                else
                {
                    CurrentPT = null;
                }
            }

            // Marks the loaded state as unchanged so that IsChanged afterwards reflects only user
            // edits.
            this.CurrentUser?.AcceptChanges();
        }

        /// <summary>
        /// Reports a change if the user object is dirty or if any non-null selection differs from
        /// the stored default; result is always true, so each mismatch ORs in true. Example:
        /// DefaultHausID 5 with a selected Haus whose ID is 7 gives true. A null selection never
        /// counts as a change.
        /// </summary>
        protected override bool OnHasChanges()
        {
            bool result = true;

            bool hc = false;

            if (this.CurrentUser != null)
            {
                hc |= this.CurrentUser.IsChanged;
            }

            if (this.CurrentUser != null && this.CurrentHaus != null)
            {
                // Without a loaded user there is no stored default to compare a site against.
                if (CurrentUser.BO.DefaultHausID != CurrentHaus.ID)
                {
                    hc |= result;
                }
            }

            if (this.CurrentUser != null && this.CurrentStation != null)
            {
                if (CurrentUser.BO.DefaultStationID != CurrentStation.ID)
                {
                    hc |= result;
                }
            }

            if (this.CurrentUser != null && this.CurrentPT != null)
            {
                if (CurrentUser.BO.DefaultPlanungTyp != CurrentPT.BO.ValueName)
                {
                    hc |= result;
                }
            }

            return hc;
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        #endregion

        #region Public Properties

        public UserBO CurrentUser
        {
            get { return this._currentUser; }
            set
            {
                // Compared by reference, so only a different instance raises the notification.
                if (value == this.CurrentUser)
                    return;

                this._currentUser = value;

                OnPropertyChanged("CurrentUser");
            }
        }

        /// <summary>
        /// The second PIN entry, which OnVerifyDataAsync compares with the user's PIN.
        /// </summary>
        public string PinVerify
        {
            get { return this._pinVerify; }
            set
            {
                if (value == this.PinVerify)
                    return;

                this._pinVerify = value;

                OnPropertyChanged("PinVerify");
            }
        }
        #region Haus
        public ObservableCollection<HausBO> HausList
        {
            get { return this._hausList; }
        }

        /// <summary>
        /// A null Haus removes the station filter and clears the station. Any other Haus limits the
        /// stations to that Haus and selects the first of them, so changing the Haus drops the
        /// previous station choice.
        /// </summary>
        public HausBO CurrentHaus
        {
            get { return this._currentHaus; }
            set
            {
                if (value == this.CurrentHaus)
                    return;

                this._currentHaus = value;

                OnPropertyChanged("CurrentHaus");

                if (this._currentHaus == null)
                {
                    FilteredStationList.Filter = null;
                    CurrentStation = null;
                }
                else
                {
                    FilteredStationList.Filter = delegate (StationBO x)
                    {
                        // Reads the _currentHaus field each time the filter runs, not the value it
                        // held when the filter was set.
                        return x.BO.HausID == this._currentHaus.BO.ID;
                    };
                    CurrentStation = FilteredStationList.FirstOrDefault();
                }

                EnableDisable();
            }
        }
        #endregion

        #region Station

        public ObservableCollection<StationBO> StationList
        {
            get { return this._stationList; }
        }

        /// <summary>
        /// The lock keeps two threads from each creating a view when the list is first read,
        /// because refreshes run through LongActionAsync.
        /// </summary>
        public CollectionView<StationBO> FilteredStationList
        {
            get
            {
                lock (this._filteredStationList_lock)
                {
                    if (this._filteredStationList == null)
                    {
                        this._filteredStationList = new CollectionView<StationBO>(StationList);
                    }
                    return this._filteredStationList;
                }
            }
        }

        public StationBO CurrentStation
        {
            get { return this._currentStation; }
            set
            {
                if (value == this.CurrentStation)
                    return;

                this._currentStation = value;
                OnPropertyChanged("CurrentStation");
                // Re-evaluates command states after every selection change.
                EnableDisable();
            }
        }
        #endregion
        #region PlanungTypList

        public ObservableCollection<LookUpItemBO> PlanungTypList
        {
            get { return this._planungTypList; }
            protected set
            {
                if (value == this.PlanungTypList)
                    return;

                this._planungTypList = value;

                OnPropertyChanged("HausList");
            }
        }

        public LookUpItemBO CurrentPT
        {
            get { return this._currentPT; }
            set
            {
                if (value == this.CurrentPT)
                    return;

                this._currentPT = value;
                OnPropertyChanged("CurrentPT");
                EnableDisable();
            }
        }
        #endregion

        public String ErrorMessage
        {
            get { return this._errorMessage; }
            set
            {
                if (value == this._errorMessage)
                    return;

                this._errorMessage = value;

                OnPropertyChanged("ErrorMessage");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Navigates back only when SaveDataAsync reports success; otherwise the page stays open
        /// with ErrorMessage set.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (await SaveDataAsync())
            {
                NavigateBackAsync();
            }
        }

        /// <summary>
        /// OnEnableDisable keeps this command and ClearPhotoCommand disabled.
        /// </summary>
        private void OnAssignPhotoCommand()
        {

        }

        private void OnClearPhotoCommand()
        {

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Hauses come before stations because selecting a Haus sets the station filter that
        /// RefreshStations then selects from.
        /// </summary>
        private void RefreshLists()
        {
            this.RefreshHauses();
            this.RefreshStations();
            this.RefreshPlanungTyps();
        }

        /// <summary>
        /// Keeps the selection by name across the rebuild. The name comes from the current Haus, or
        /// from the application user's LastHaus when none is selected. If that name no longer
        /// exists among the active items, the first Haus by name is taken; an empty cache leaves
        /// the Haus null.
        /// </summary>
        private void RefreshHauses()
        {
            var oldhaus = String.Empty;
            if (this.CurrentHaus != null)
            {
                oldhaus = this.CurrentHaus.BO.Name;
            }
            else
            {
                oldhaus = DORRIVIKApplicationSource.Application.CurrentUser.BO.LastHaus;
            }
            this.HausList.Clear();
            // Clearing the Haus also clears the station filter and the current station through the
            // CurrentHaus setter.
            this.CurrentHaus = null;
            this.HausList.AddRange(DORRIVIKApplicationSource.Application.HausCache.ActiveItems.ToList().OrderBy(x => x.BO.Name));
            this.CurrentHaus = this.HausList.FirstOrDefault(x => x.BO.Name == oldhaus);
            if (this.CurrentHaus == null)
            {
                this.CurrentHaus = this.HausList.FirstOrDefault();
            }
        }

        /// <summary>
        /// Works like RefreshHauses, but reselects only among the stations of the current Haus. If
        /// the remembered name belongs to another Haus, the first station of the current Haus is
        /// taken.
        /// </summary>
        private void RefreshStations()
        {
            var oldstation = String.Empty;
            if (this.CurrentStation != null)
            {
                oldstation = this.CurrentStation.BO.Name;
            }
            else
            {
                oldstation = DORRIVIKApplicationSource.Application.CurrentUser.BO.LastStation;
            }
            this.StationList.Clear();
            this.CurrentStation = null;
            this.StationList.AddRange(DORRIVIKApplicationSource.Application.StationCache.ActiveItems.ToList().OrderBy(x => x.BO.Name));
            this.CurrentStation = this.FilteredStationList.FirstOrDefault(x => x.BO.Name == oldstation);
            if (this.CurrentStation == null)
            {
                this.CurrentStation = FilteredStationList.FirstOrDefault();
            }
        }

        /// <summary>
        /// Falls back to the account's LastPlanungTyp, not the user's. The items are sorted by
        /// Bezeichnung but matched by ValueName.
        /// </summary>
        private void RefreshPlanungTyps()
        {
            var oldpt = String.Empty;
            if (this.CurrentPT != null)
            {
                oldpt = this.CurrentPT.BO.ValueName;
            }
            else
            {
                oldpt = DORRIVIKApplicationSource.Application.CurrentAccount.BO.LastPlanungTyp;
            }
            this.PlanungTypList.Clear();
            this.CurrentPT = null;
            this.PlanungTypList.AddRange(DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.PlanungTyp).OrderBy(x => x.BO.Bezeichnung));
            this.CurrentPT = this.PlanungTypList.FirstOrDefault(x => x.BO.ValueName == oldpt);
            if (this.CurrentPT == null)
            {
                this.CurrentPT = this.PlanungTypList.FirstOrDefault();
            }
        }

        /// <summary>
        /// Fetches the users of the current account and mandant and picks the one whose GlobalID
        /// matches the application's current user. It returns null on a backend error or when no
        /// user matches.
        /// </summary>
        private async Task<UserBO> LoadUser()
        {
            var users = await DORRIVIKApplicationSource.Application.CoreBackend.GetUsers(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, true);
            if (users.HasError)
            {
                return null;
            }
            return users.Payload.FirstOrDefault(x => x.GlobalID == DORRIVIKApplicationSource.Application.CurrentUser.GlobalID);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Runs three checks in order and stops at the first failure: empty PIN, wrong format, then
        /// mismatch with PinVerify. Each failure sets ErrorMessage and returns false. CurrentUser
        /// must be loaded, because it is dereferenced without a null check.
        /// </summary>
        protected override async Task<Boolean> OnVerifyDataAsync()
        {
            bool result = await base.OnVerifyDataAsync();
            ErrorMessage = string.Empty;
            if (String.IsNullOrWhiteSpace(CurrentUser.BO.PIN))
            {
                ErrorMessage = GetStringTranslation("MissingPIN", "Enter the PIN please.");
                result = false;
                return result;
            }

            // FirstOrDefault yields '\0' when every character is a digit, so a non-zero result
            // means some character is not one. For example, "12a4" fails on 'a', and "123" passes
            // the digit test but fails on length.
            if (CurrentUser.BO.PIN.ToCharArray().Where(x => x < '0' || x > '9').FirstOrDefault() != 0 || CurrentUser.BO.PIN.Length != 4)
            {
                ErrorMessage = GetStringTranslation("PINDigit", "PIN must be 4 digits long.");
                result = false;
                return result;
            }
            if (String.Compare(CurrentUser.BO.PIN, PinVerify) != 0)
            {
                ErrorMessage = GetStringTranslation("PINVerify", "PIN and verification does not match.");
                result = false;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Copies each selection into the user, where a null selection clears that default, and
        /// then writes the user. On success the application-wide user is updated and AcceptChanges
        /// resets IsChanged. Because the stored defaults now equal the selections, OnHasChanges
        /// then returns false.
        /// </summary>
        protected override async Task<Boolean> OnSaveDataAsync()
        {
            bool result = await base.OnSaveDataAsync();
            ErrorMessage = string.Empty;

            if (CurrentHaus != null)
            {
                CurrentUser.BO.DefaultHausID = CurrentHaus.ID;
            }
            else
            {
                CurrentUser.BO.DefaultHausID = null;
            }

            if (CurrentStation != null)
            {
                CurrentUser.BO.DefaultStationID = CurrentStation.ID;
            }
            else
            {
                CurrentUser.BO.DefaultStationID = null;
            }

            if (CurrentPT != null)
            {
                CurrentUser.BO.DefaultPlanungTyp = CurrentPT.BO.ValueName;
            }
            else
            {
                CurrentUser.BO.DefaultPlanungTyp = null;
            }

            var saveResult = await DORRIVIKApplicationSource.Application.CoreBackend.WriteUser(DORRIVIKApplicationSource.Application.CurrentAccount, CurrentUser);

            // A null result is treated the same as a backend error.
            if (saveResult == null || saveResult.HasError)
            {
                ErrorMessage = GetStringTranslation("ErrorSaving", "Error saving account.");
                result = false;
            }
            else
            {
                DORRIVIKApplicationSource.Application.CurrentUser.BO.Merge(this.CurrentUser.BO);
                this.CurrentUser.AcceptChanges();
            }
            return result;
        }

        /// <summary>
        /// Only non-null selections are stored, each by its GlobalID.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            if (this.CurrentHaus != null)
            {
                storage.Set<string, object>("CurrentHaus", this.CurrentHaus.GlobalID);
            }

            if (this.CurrentStation != null)
            {
                storage.Set<string, object>("CurrentStation", this.CurrentStation.GlobalID);
            }

            if (this.CurrentPT != null)
            {
                storage.Set<string, object>("CurrentPT", this.CurrentPT.GlobalID);
            }
        }

        /// <summary>
        /// The lists must already be filled, since the GlobalIDs are matched against them. Setting
        /// the Haus first resets the station, which the next line then overrides. The station is
        /// searched in the full StationList rather than in the filtered view.
        /// </summary>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            this.CurrentHaus = HausList.FirstOrDefault(x => x.GlobalID == storage.Get<string, Guid>("CurrentHaus"));

            this.CurrentStation = StationList.FirstOrDefault(x => x.GlobalID == storage.Get<string, Guid>("CurrentStation"));

            this.CurrentPT = PlanungTypList.FirstOrDefault(x => x.GlobalID == storage.Get<string, Guid>("CurrentPT"));
        }

        #endregion

        #region Object Initialization

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
        }

        /// <summary>
        /// Commands are registered under string keys, and the properties below look them up by
        /// those same keys.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("AssignPhotoCommand", OnAssignPhotoCommand));
            Commands.Add(new PageCommand("ClearPhotoCommand", OnClearPhotoCommand));
        }

        /// <summary>
        /// Returns null if the key differs from the one registered, and OnEnableDisable would then
        /// fail on this property.
        /// </summary>
        public PageCommand SaveCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand"); }
        }

        public PageCommand AssignPhotoCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AssignPhotoCommand"); }
        }

        public PageCommand ClearPhotoCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "ClearPhotoCommand"); }
        }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            // CreateAccountFS is looked up by this same name.
            FeatureStates.Add(new FeatureState("CreateAccountFS"));
        }

        public FeatureState CreateAccountFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "CreateAccountFS"); }
        }
        #endregion

        #region Overriden EnableDisable handler

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Saving is blocked while data loads or a long action runs; going back is blocked
            // during saving as well.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !LongActionInProgress;
            AssignPhotoCommand.Enabled = false;
            ClearPhotoCommand.Enabled = false;
            GoBackCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && !LongActionInProgress;
        }

        #endregion

        #region Thread Pool Methods

        #endregion
    }
}
