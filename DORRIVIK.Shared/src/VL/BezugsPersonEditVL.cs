/*
 * Loads or creates one BezugsPersonBO for editing, lets a page bind to it and three lookup lists,
 * and writes it back through CoreBackend. OnLoadDataAsync picks the path from the mode flags and
 * the Parameters: in create mode it asks the backend for a new object for the given BewohnerID;
 * otherwise it loads the object whose ID is in BezugsPersonID. After loading, AcceptChanges sets
 * the baseline that OnHasChanges compares against. SaveCommand runs the base save pipeline, which
 * calls OnVerifyDataAsync and OnSaveDataAsync here. If the save succeeds, the page navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Bezugsperson bearbeiten ViewLogic.
    /// </summary>
    public class BezugsPersonEditVL : DORRIVIKViewLogicBase
    {
        #region Attributes

        /// <summary>
        /// Set only in create mode, from the BewohnerID parameter; 0 means no resident was given,
        /// so no object is created.
        /// </summary>
        [ViewLogicState]
        private int _bewohnerid;
        /// <summary>
        /// Lookup views are built lazily by their properties and then cached for the lifetime of
        /// this instance.
        /// </summary>
        CollectionView<LookUpItemBO> _bewohnerBezugList;
        CollectionView<LookUpItemBO> _angehorigeRolleList;
        CollectionView<LookUpItemBO> _anredeList;

        [ViewLogicState]
        private BezugsPersonBO _currentBEZPERS = null;

        /// <summary>
        /// Guid.TryParse writes Guid.Empty here when the BezugsPersonID parameter is not a valid
        /// GUID.
        /// </summary>
        [ViewLogicState]
        private Guid _bezpersid = Guid.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public BezugsPersonEditVL()
        {
        }

        #endregion

        /// <summary>
        /// Also used as the key for the user's access rights in OnEnableDisable.
        /// </summary>
        protected override string ViewID { get { return "BEZUGSPERSONEN"; } }
        
        #region Lifecycles

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }


        /// <summary>
        /// Is called when the LocalBO list is changed. This is typically happens 
        /// after an async load or save of data.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
        }

        /// <summary>
        /// Is called when a LocalBO has been changed.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // Read-only mode clears the filters, so inactive lookup items still show for values
            // already stored on the record.
            if (IsReadOnlyMode)
            {
                BewohnerBezugList.Filter = null;
                AngehorigeRolleList.Filter = null;
                AnredeList.Filter = null;
            }
            else
            {
                // In edit and create mode, only active lookup items can be chosen.
                BewohnerBezugList.Filter = x => x.BO.IsActive;
                AngehorigeRolleList.Filter = x => x.BO.IsActive;
                AnredeList.Filter = x => x.BO.IsActive;
            }

            // Create mode takes precedence, and BezugsPersonID is then ignored.
            if (IsCreateNewMode)
            {
                // A non-numeric value fails TryParse and leaves _bewohnerid at 0. CurrentBEZPERS
                // then stays null, and OnNavigatedTo navigates back.
                int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
                if (_bewohnerid != 0)
                {
                    var response = await DORRIVIKApplicationSource.Application.CoreBackend.CreateBezugsPerson(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
                    var bezugsPerson = response.Payload;
                    CurrentBEZPERS = bezugsPerson;
                }
            }

            else if (Guid.TryParse(Parameters["BezugsPersonID"], out _bezpersid))
            {
                // LoadBP yields null for a missing or failed response, which also leads to
                // navigating back.
                CurrentBEZPERS = await LoadBP(_bezpersid);

                if (CurrentBEZPERS != null && IsEditMode)
                {
                    // Stamping happens before AcceptChanges below, so these values do not count as
                    // user changes.
                    CurrentBEZPERS.BO.ModifiedOn = DateTimeOffset.Now;
                    CurrentBEZPERS.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                }
            }

            // Marks the loaded or created state as unchanged. Afterwards, IsChanged reflects only
            // the user's edits.
            CurrentBEZPERS?.AcceptChanges();
        }

        protected override bool OnHasChanges()
        {
            // In read-only mode, or when no object is loaded, the view never reports pending
            // changes.
            if (CurrentBEZPERS != null)
            {
                if (IsEditMode || IsCreateNewMode)
                {
                    return CurrentBEZPERS.IsChanged;
                }
            }

            return false;
        }

        /// <summary>
        /// Is called when this ViewLogic has been navigated to. If navigated back
        /// the attribute indicates that.
        /// </summary>
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // The navigation call is not awaited; the method returns immediately after starting
            // it.
            if (CurrentBEZPERS == null)
            {
                NavigateBackAsync();
                return;
            }
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        protected override async Task<bool> OnVerifyDataAsync()
        {
            // Checks run in order, and the first failure shows its message and stops. If BezugID
            // is missing, the Name check is never reached.
            if (!await base.OnVerifyDataAsync())
            {
                return false;
            }

            if (!CurrentBEZPERS.BO.BezugID.HasValue)
            {
                await ShowMessageBoxAsync(GetStringTranslation("FunktionFehler", "Choose 'Verhältnis/Funktion' please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            // Only null or "" is rejected; a name of spaces passes.
            if (string.IsNullOrEmpty(CurrentBEZPERS.BO.Name))
            {
                await ShowMessageBoxAsync(GetStringTranslation("NameFehler", "Enter the 'name' please.X"), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            return true;
        }

        protected override async Task<bool> OnSaveDataAsync()
        {
            // The base save must succeed first; otherwise nothing is written.
            if (!await base.OnSaveDataAsync())
            {
                return false;
            }

            if (IsCreateNewMode)
            {
                // In create mode both the created and the modified stamps get the current user.
                // Each stamp reads DateTimeOffset.Now separately, so the two times may differ
                // slightly.
                CurrentBEZPERS.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentBEZPERS.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentBEZPERS.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentBEZPERS.BO.CreatedOn = DateTimeOffset.Now;
                
                var bezPersResponse = await DORRIVIKApplicationSource.Application.CoreBackend.WriteBezugsPerson(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentBEZPERS);

                // A failed create returns false without a message, while the edit branch below
                // shows the resolved error text.
                if (bezPersResponse == null || bezPersResponse.HasError)
                {
                    return false;
                }
                
                // Resetting IsChanged after a successful write keeps OnHasChanges from reporting
                // the saved edits as pending.
                CurrentBEZPERS.AcceptChanges();
            }

            else if (IsEditMode)
            {
                // Edit mode sends the object as is; its modified stamps were set at load time.
                var bezPersResponse = await DORRIVIKApplicationSource.Application.CoreBackend.WriteBezugsPerson(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentBEZPERS);

                if (bezPersResponse == null || bezPersResponse.HasError)
                {
                    // A null response has no ErrorCode to resolve, so it fails silently.
                    if (bezPersResponse != null)
                        await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(bezPersResponse.ErrorCode), string.Empty, MessageButton.OK);
                    return false;
                }

                CurrentBEZPERS.AcceptChanges();
            }

            return true;

        }

        /// <summary>
        /// Reads one record by ID for the current account and Mandant and returns its payload. It
        /// returns null if the response is null or has an error.
        /// </summary>
        private async Task<BezugsPersonBO> LoadBP(Guid id)
        {
            var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetBezugsPerson(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, id);
            if (response != null && !response.HasError)
            {
                return response.Payload;
            }

            return null;
        }


        /// <summary>
        /// Is called when state should be saved.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        /// <summary>
        /// Is called when a previous state have been loaded.
        /// </summary>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }

        /// <summary>
        /// Must create all parameters needed for this VL.
        /// Those parameters will set as initial values
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Defaults used when the caller passes nothing: an empty GUID and "0" make
            // OnLoadDataAsync load or create nothing. CreateNew and EditMode are not read in this
            // class.
            Parameters.Add("BezugsPersonID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
        }

        /// <summary>
        /// Must create all commands needed for this VL.
        /// Those command will be returned by Commands property.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            // Registered under the key that the SaveCommand property looks up.
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
        }

        public PageCommand SaveCommand
        {
            // Returns null if no command with this key was registered.
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand"); }
        }


        protected override void OnInitializeFeatureStates()
        {
            // WICHTIG: Wenn Porperties verwendet werden, dann zwingend vorher auch hinzufügen
            base.OnInitializeFeatureStates();
            // The name must match the string that PflegeberichtFS searches for.
            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
        }

        /// <summary>
        /// Returns the PflegeberichtFS FeatureState object for fast access.
        /// </summary>
        public FeatureState PflegeberichtFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS"); }
        }

        #endregion

        #region Binding support (BZPERS spezifisch)
        public CollectionView<LookUpItemBO> BewohnerBezugList
        {
            get
            {
                // In design mode, no lookup cache is touched and bindings get null.
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_bewohnerBezugList == null)
                {
                    // The source is chosen once, at first access: all ordered items in read-only
                    // mode, otherwise only the active items. A later mode change does not rebuild
                    // the view; only the Filter set in OnLoadDataAsync changes.
                    _bewohnerBezugList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BewohnerBezug).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BewohnerBezug).ActiveItems);
                }
                return _bewohnerBezugList;
            }
        }

        public CollectionView<LookUpItemBO> AngehorigeRolleList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_angehorigeRolleList == null)
                {
                    _angehorigeRolleList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.AngehorigeRolle).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.AngehorigeRolle).ActiveItems);
                }
                return _angehorigeRolleList;
            }
        }

        public CollectionView<LookUpItemBO> AnredeList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_anredeList == null)
                {
                    _anredeList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Anrede).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Anrede).ActiveItems);
                }
                return _anredeList;
            }
        }


        public BezugsPersonBO CurrentBEZPERS
        {
            get { return _currentBEZPERS; }
            set
            {
                // Assigning the value already held raises no PropertyChanged.
                if (value == CurrentBEZPERS)
                    return;
                _currentBEZPERS = value;
                OnPropertyChanged(nameof(CurrentBEZPERS));
            }
        }

        #endregion

        #region Command Fireing
        /// <summary>
        /// async void, so callers cannot await it. If the save fails, the page stays open;
        /// navigation back happens only after a successful save.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (!await SaveDataAsync())
                return;
            NavigateBackAsync();
        }
        #endregion

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Going back is blocked only while a save is running, not while data is loading.
            GoBackCommand.Enabled = AsyncSavingInProgress ? false : true;

            // Save is enabled only when all of these hold: no load or save is running, the view is
            // in create or edit mode, the user has the Insert right for ViewID, and EmergencyMode
            // is off. For example, a user in edit mode who has no Insert right gets a disabled
            // Save.
            SaveCommand.Enabled = AsyncLoadingInProgress || AsyncSavingInProgress || !(IsCreateNewMode || IsEditMode) || !DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert || DORRIVIKApplicationSource.Application.EmergencyMode ? false : true;
        }
    }

}
