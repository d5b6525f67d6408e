/*
 * Drives the edit page for one SozBetreu entry and its optional linked Pflegebericht.
 * OnLoadDataAsync reads the navigation parameters and either asks the backend to create an empty
 * entry for a resident or loads an existing one, which in edit mode it turns into a fresh copy.
 * PBOn attaches or removes the report, and OnEnableDisable gates commands and feature states on
 * mode, load and save progress, access rights and emergency mode. Saving writes a new entry
 * directly; in edit mode it deactivates the reloaded original and writes both the original and the
 * copy under one serial ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System.Threading.Tasks;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    public class SozBetreuEditVL : EDKMViewLogicBase
    {
        #region Main View Section
        /// <summary>
        /// Resident ID parsed from the "BewohnerID" parameter in create mode; 0 means no resident
        /// was given and no entry is created.
        /// </summary>
        [ViewLogicState]
        int _bewohnerid;

        /// <summary>
        /// GlobalID of the entry to load, parsed from the "SozBetreuID" parameter when not in
        /// create mode.
        /// </summary>
        [ViewLogicState]
        Guid _id = Guid.Empty;
        #endregion

        #region Navigation Parameter Section
        #endregion

        /// <summary>
        /// Key used both for GetAccessRight in OnEnableDisable and as this page's identifier.
        /// </summary>
        protected override string ViewID
        {
            get
            {
                return "SOZBETREU";
            }
        }

        #region Header Fields
        #endregion

        CollectionView<LookUpItemBO> _ereignisList;
        /// <summary>
        /// Built lazily on first access and then cached, so the choice between all ordered items
        /// (read-only) and active items only is fixed by IsReadOnlyMode at that first access. In
        /// design mode no cache is touched and null is returned.
        /// </summary>
        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                else
                {
                    if (_ereignisList == null)
                    {
                        _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                    }
                    return _ereignisList;
                }
            }
        }

        CollectionView<ReiterTypBO> _reiterTypList;
        /// <summary>
        /// Same lazy, cached, design-mode-null pattern as EreignisList, over the ReiterTyp cache.
        /// </summary>
        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                else
                {
                    if (_reiterTypList == null)
                    {
                        _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.ReiterTypCache.Ordered : EDKMApplicationSource.Application.ReiterTypCache.ActiveItems);
                    }
                    return _reiterTypList;
                }
            }
        }

        CollectionView<LookUpItemBO> _sozBetreuList;
        /// <summary>
        /// Same pattern over the SozBetreu lookup cache; its items feed the picker in
        /// OnBrowseSozBetreuCommand.
        /// </summary>
        public CollectionView<LookUpItemBO> SozBetreuList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                else
                {
                    if (_sozBetreuList == null)
                    {
                        _sozBetreuList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SozBetreu).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SozBetreu).ActiveItems);
                    }
                    return _sozBetreuList;
                }

            }
        }

        [ViewLogicState]
        private SozBetreuBO _currentSOZBETREU;
        /// <summary>
        /// The entry being shown or edited; null until OnLoadDataAsync succeeds. The setter returns
        /// early when the value compares equal, so no change notification fires for a repeated
        /// assignment.
        /// </summary>
        public SozBetreuBO CurrentSOZBETREU
        {
            get { return _currentSOZBETREU; }
            set
            {
                if (value == CurrentSOZBETREU) return;
                _currentSOZBETREU = value;
                this.OnPropertyChanged("CurrentSOZBETREU");
            }
        }

        [ViewLogicState]
        private SozBetreuBO _originalSOZBETREU;
        /// <summary>
        /// In edit mode, a second, separately loaded instance of the same stored entry.
        /// OnSaveDataAsync deactivates and writes it; it stays null in the other modes.
        /// </summary>
        public SozBetreuBO OriginalSOZBETREU
        {
            get { return _originalSOZBETREU; }
            set
            {
                if (value == OriginalSOZBETREU) return;
                _originalSOZBETREU = value;
                this.OnPropertyChanged("OriginalSOZBETREU");
            }
        }

        [ViewLogicState]
        bool _pbOn;
        /// <summary>
        /// Switches the linked report on or off. Outside loading, turning it on creates a new
        /// report through CreatePB from the entry's resident, date and GlobalID, and turning it off
        /// sets the report to null. While AsyncLoadingInProgress is set, only the flag changes, so
        /// load code can mirror an existing report without replacing it. EnableDisable runs
        /// afterwards so PflegeberichtFS follows the flag.
        /// </summary>
        public bool PBOn
        {
            get { return _pbOn; }
            set
            {
                if (value == PBOn) return;
                if (!AsyncLoadingInProgress)
                {
                    // Because equal values returned early, _pbOn being false here means the switch
                    // goes from off to on.
                    if (_pbOn == false)
                    {
                        CurrentSOZBETREU.Pflegebericht = CreatePB(CurrentSOZBETREU.BO.BewohnerID, CurrentSOZBETREU.BO.SozBetreuDatum, CurrentSOZBETREU.BO.GlobalID, ReferenceFromEnum.SozBetreu);
                    }
                    else
                    {
                        CurrentSOZBETREU.Pflegebericht = null;
                    }
                }
                _pbOn = value;
                this.OnPropertyChanged("PBOn");
                EnableDisable();
            }
        }

        #region Commands
        public PageCommand SaveCommand { get { return (PageCommand)this.Commands.FirstOrDefault(x => x.Key == "SaveCommand"); } }
        #endregion

        #region Command Handling
        /// <summary>
        /// Navigates back only when SaveDataAsync reports success; on false the user stays on the
        /// page with the entry unchanged.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (!await SaveDataAsync()) return;
            NavigateBackAsync();
        }

        public PageCommand BrowseSozBetreuCommand { get { return (PageCommand)this.Commands.FirstOrDefault(x => x.Key == "BrowseSozBetreuCommand"); } }
        /// <summary>
        /// Offers the SozBetreu lookup items as (ID, Bezeichnung) pairs with the current
        /// SozBetreuID preselected. A null result leaves the selection untouched.
        /// </summary>
        private async void OnBrowseSozBetreuCommand()
        {
            int? res = await BrowseItem(EDKMApplicationSource.Application.GetStringTranslation("Global_Browse", "Browse"), SozBetreuList.Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)), CurrentSOZBETREU.BO.SozBetreuID);
            if (res.HasValue)
            {
                CurrentSOZBETREU.BO.SozBetreuID = res;
            }
        }
        #endregion

        #region Constructor
        public SozBetreuEditVL()
        {

        }
        #endregion

        #region Lifecycle
        protected override void OnInitialize()
        {
            base.OnInitialize();

            //Do not access properties in this section because they are not initialzed
        }

        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
        }

        /// <summary>
        /// Runs in three cases. In create mode it builds a new entry for the resident. Otherwise it
        /// loads the entry by GlobalID, and in edit mode it rewrites that entry into a new copy.
        /// Any remaining mode just displays what was loaded.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            //Use EDKMApplicationSource.Application.GetAccessRight(ViewID) if you need to check an access credidal

            //Always call the OnLoadDataAsync method in your base class!
            await base.OnLoadDataAsync();

            // Read-only mode shows every lookup item so that inactive values on an old entry still
            // display; editable modes offer active items only.
            if (IsReadOnlyMode)
            {
                SozBetreuList.Filter = null;
                EreignisList.Filter = null;
                ReiterTypList.Filter = null;
            }
            else
            {
                SozBetreuList.Filter = x => x.BO.IsActive;
                EreignisList.Filter = x => x.BO.IsActive;
                ReiterTypList.Filter = x => x.BO.IsActive;
            }

            if (IsCreateNewMode)
            {
                // An unparsable value leaves _bewohnerid at 0, which takes the same path as no
                // resident.
                int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

                // Create Empty Element
                if (_bewohnerid != 0)
                {
                    var sozbetreuResponse = await EDKMApplicationSource.Application.CoreBackend.CreateSozBetreu(
                        EDKMApplicationSource.Application.CurrentAccount,
                        EDKMApplicationSource.Application.CurrentMandant,
                        _bewohnerid);
                    var sozbetreu = sozbetreuResponse.Payload;

                    CurrentSOZBETREU = sozbetreu;
                    // Mirrors whether the backend's template already carries a report.
                    PBOn = CurrentSOZBETREU.Pflegebericht != null;

                }
            }
            else if (Guid.TryParse(Parameters["SozBetreuID"], out _id))
            {
                CurrentSOZBETREU = await LoadSOZBETREU(_id);

                if (CurrentSOZBETREU != null)
                {
                    // Edit works by copying: the loaded entry gets a new GlobalID, ID -1, the
                    // current user and time, and the current date, so saving writes a new record
                    // rather than overwriting the old one.
                    if (IsEditMode)
                    {
                        // edit: Reset values to copy the existing element
                        CurrentSOZBETREU.BO.GlobalID = Guid.NewGuid();
                        CurrentSOZBETREU.BO.ID = -1;
                        CurrentSOZBETREU.BO.CreatedOn = DateTimeOffset.Now;
                        CurrentSOZBETREU.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                        CurrentSOZBETREU.BO.ModifiedOn = DateTimeOffset.Now;
                        CurrentSOZBETREU.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;

                        CurrentSOZBETREU.BO.SozBetreuDatum = DateTimeOffset.Now;

                        // An existing report is copied the same way. Its event dates follow the
                        // entry's new date, and ReferenceGuid is pointed at the new GlobalID so
                        // the report links to the copy.
                        if (CurrentSOZBETREU.Pflegebericht != null)
                        {
                            CurrentSOZBETREU.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                            CurrentSOZBETREU.Pflegebericht.BO.ID = -1;
                            CurrentSOZBETREU.Pflegebericht.BO.CreatedOn = CurrentSOZBETREU.BO.CreatedOn;
                            CurrentSOZBETREU.Pflegebericht.BO.CreatedBy = CurrentSOZBETREU.BO.CreatedBy;
                            CurrentSOZBETREU.Pflegebericht.BO.ModifiedOn = CurrentSOZBETREU.BO.CreatedOn;
                            CurrentSOZBETREU.Pflegebericht.BO.ModifiedBy = CurrentSOZBETREU.BO.CreatedBy;

                            CurrentSOZBETREU.Pflegebericht.BO.EreignisDatum = CurrentSOZBETREU.BO.SozBetreuDatum;
                            CurrentSOZBETREU.Pflegebericht.BO.EreignisDatum2 = CurrentSOZBETREU.BO.SozBetreuDatum;

                            CurrentSOZBETREU.Pflegebericht.BO.ReferenceGuid = CurrentSOZBETREU.BO.GlobalID;

                        }
                        else if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.SozBetreu) ?? false)
                        {
                            CurrentSOZBETREU.Pflegebericht = CreatePB(CurrentSOZBETREU.BO.BewohnerID, CurrentSOZBETREU.BO.SozBetreuDatum, CurrentSOZBETREU.BO.GlobalID, ReferenceFromEnum.SozBetreu);
                        }

                        // Reloads the stored entry so OriginalSOZBETREU stays untouched by the
                        // copy edits above.
                        OriginalSOZBETREU = await LoadSOZBETREU(_id);

                    }

                    // Syncs the toggle with the report state after any changes above.
                    if (CurrentSOZBETREU.Pflegebericht != null) PBOn = true;
                    else PBOn = false;
                }
            }

            // Do not remove this after LoadData!
            CurrentSOZBETREU?.AcceptChanges();
        }

        /// <summary>
        /// Read-only mode never reports changes, even if the entry's IsChanged is set.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentSOZBETREU != null && (IsEditMode || IsCreateNewMode))
            {
                return CurrentSOZBETREU.IsChanged;
            }
            return false;
        }

        /// <summary>
        /// A null entry here means the load produced nothing, for example BewohnerID 0 in create
        /// mode or a failed GetSozBetreu.
        /// </summary>
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            if (CurrentSOZBETREU == null)
            {
                // something wrong, navigate back to avoid strange behavior
                NavigateBackAsync();
            }
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        /// <summary>
        /// Besides the base checks, requires a chosen SozBetreuID and a date not later than now.
        /// For example, a date one minute ahead fails with the "Global_NoFutureDate" message and
        /// blocks the save.
        /// </summary>
        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync()) return false;

            if (!CurrentSOZBETREU.BO.SozBetreuID.HasValue)
            {
                await ShowMessageBoxAsync(GetStringTranslation("SozBetreuFehler", "Choose \'Betreuung\' please."), EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            if (CurrentSOZBETREU.SozBetreuDatum > DateTimeOffset.Now)
            {
                await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_NoFutureDate", "Date cannot be in the future."), EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// In create mode it stamps the current user and time on the entry and its report, then
        /// writes it once. A failed write returns false without showing a message. Edit mode is
        /// handled in the branch below.
        /// </summary>
        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync()) return false;

            if (IsCreateNewMode)
            {
                CurrentSOZBETREU.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentSOZBETREU.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentSOZBETREU.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentSOZBETREU.BO.CreatedOn = DateTimeOffset.Now;

                if (CurrentSOZBETREU.Pflegebericht != null)
                {
                    CurrentSOZBETREU.Pflegebericht.BO.ModifiedBy = CurrentSOZBETREU.BO.ModifiedBy;
                    CurrentSOZBETREU.Pflegebericht.BO.ModifiedOn = CurrentSOZBETREU.BO.ModifiedOn;
                    CurrentSOZBETREU.Pflegebericht.BO.CreatedBy = CurrentSOZBETREU.BO.CreatedBy;
                    CurrentSOZBETREU.Pflegebericht.BO.CreatedOn = CurrentSOZBETREU.BO.CreatedOn;
                }

                var response = await EDKMApplicationSource.Application.CoreBackend.WriteSozBetreu(
                    EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentSOZBETREU);

                if (response == null || response.HasError)
                {
                    return false;
                }

                // Resets IsChanged after a successful write, so OnHasChanges reports nothing once
                // the save is done.
                CurrentSOZBETREU.AcceptChanges();
            }
            else if (IsEditMode)
            {
                // Reading the current serial-ID
                var serialID = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalSOZBETREU.GlobalID, OriginalSOZBETREU.GlobalID);

                // The stored original is marked inactive and its modifier and time are updated;
                // the copy gets fresh creator and modifier stamps.
                OriginalSOZBETREU.BO.IsActive = false;
                OriginalSOZBETREU.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                OriginalSOZBETREU.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentSOZBETREU.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentSOZBETREU.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentSOZBETREU.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentSOZBETREU.BO.CreatedOn = DateTimeOffset.Now;

                if (CurrentSOZBETREU.Pflegebericht != null)
                {
                    CurrentSOZBETREU.Pflegebericht.BO.ModifiedBy = CurrentSOZBETREU.BO.ModifiedBy;
                    CurrentSOZBETREU.Pflegebericht.BO.ModifiedOn = CurrentSOZBETREU.BO.ModifiedOn;
                    CurrentSOZBETREU.Pflegebericht.BO.CreatedBy = CurrentSOZBETREU.BO.CreatedBy;
                    CurrentSOZBETREU.Pflegebericht.BO.CreatedOn = CurrentSOZBETREU.BO.CreatedOn;
                }

                // The deactivated original is written first. If this fails, a resolved error
                // message is shown (GeneralError when there is no response) and the copy is not
                // written.
                var response2 =
                    await EDKMApplicationSource.Application.CoreBackend.WriteSozBetreu(
                    EDKMApplicationSource.Application.CurrentAccount,
                    EDKMApplicationSource.Application.CurrentMandant,
                    OriginalSOZBETREU,
                    serialID);
                if (response2 == null || response2.HasError)
                {
                    await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(response2?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }

                // Then the copy is written under the same serial ID. If this fails, the
                // deactivated original has already been written.
                response2 =
                    await EDKMApplicationSource.Application.CoreBackend.WriteSozBetreu(
                    EDKMApplicationSource.Application.CurrentAccount,
                    EDKMApplicationSource.Application.CurrentMandant,
                    CurrentSOZBETREU,
                    serialID);
                if (response2 == null || response2.HasError)
                {
                    await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(response2?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }

                // Both instances reset their change tracking only after both writes have
                // succeeded.
                OriginalSOZBETREU.AcceptChanges();
                CurrentSOZBETREU.AcceptChanges();
            }

            return true;
        }

        /// <summary>
        /// Returns the payload, or null when there is no response or the response reports an error;
        /// callers treat null as not found.
        /// </summary>
        private async Task<SozBetreuBO> LoadSOZBETREU(Guid id)
        {
            var response = await EDKMApplicationSource.Application.CoreBackend.GetSozBetreu(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant,
                id);
            if (response == null || response.HasError)
            {
                return null;
            }
            return response.Payload;
        }

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }
        #endregion


        #region Initialization
        /// <summary>
        /// Defaults used when navigation omits a parameter. BewohnerID "0" makes the create path
        /// skip entry creation.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            Parameters.Add("SozBetreuID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");

            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // The keys must match the strings that the SaveCommand and BrowseSozBetreuCommand
            // properties search for, or those properties return null.
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("BrowseSozBetreuCommand", OnBrowseSozBetreuCommand));
        }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();


            // The name must match the lookup in the PflegeberichtFS property.
            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
        }


        #endregion

        #region View Specific Methods and Properties
        public FeatureState PflegeberichtFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS"); } }
        #endregion

        #region State Management
        /// <summary>
        /// Save and browse need all of the following: no load or save running, create or edit mode,
        /// the Insert right for ViewID, and no emergency mode. The report fields also need PBOn.
        /// Going back is blocked only while a save runs. A null PBEreignis-hidden setting leaves
        /// the report's Ereignis field visible.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = !AsyncSavingInProgress;
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && EDKMApplicationSource.Application.EmergencyMode == false;

            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;
            PBEreignisFS.Visible = !(EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.SozBetreu) ?? false);

            BrowseSozBetreuCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && EDKMApplicationSource.Application.EmergencyMode == false;
        }

        #endregion
    }
}
