/*
 * View logic for creating, viewing and copying a Gesprache record together with an optional
 * attached Pflegebericht. OnLoadDataAsync picks the path by mode: create mode asks the backend for
 * a new record for the BewohnerID parameter, the other modes load by GespracheID, and edit mode
 * turns the loaded record into a copy with new identity while a second load is kept as
 * OriginalGESP. PBOn mirrors whether a Pflegebericht is attached, and a user toggle adds or
 * removes one. OnVerifyDataAsync requires a Thema and a Dauer within 0 to 180, and OnSaveDataAsync
 * writes the new record or, when copying, deactivates the original and writes both under one
 * saveid.
 */
using DORRIVIK.Shared.Backend;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.WebQueue;



namespace DORRIVIK.Shared.VL
{
    public class GespracheEditVL : DORRIVIKViewLogicBase
    {

        #region ... Variables ...
        /// <summary>
        /// Filled by int.TryParse in create mode; it stays 0 when the BewohnerID parameter is not a
        /// number.
        /// </summary>
        [ViewLogicState()]
        private int _bewohnerid;

        /// <summary>
        /// The four lists are created lazily by their getters and never reset, so the choice
        /// between all items and active items is fixed on first access.
        /// </summary>
        private CollectionView<LookUpItemBO> _ereignisList;
        private CollectionView<ReiterTypBO> _reiterTypList;
        private CollectionView<LookUpItemBO> _themaList;
        private CollectionView<LookUpItemBO> _einschatzungList;

        /// <summary>
        /// The record being shown or edited; it stays null when loading or creation finds nothing,
        /// and OnNavigatedTo then navigates back.
        /// </summary>
        [ViewLogicState()]
        private GespracheBO _currentGESP;

        /// <summary>
        /// Set only in edit mode, where it holds a fresh load of the record that is being copied;
        /// OnSaveDataAsync deactivates it.
        /// </summary>
        [ViewLogicState()]
        private GespracheBO _originalGESP;

        /// <summary>
        /// Remains Guid.Empty unless the GespracheID parameter parses.
        /// </summary>
        [ViewLogicState()]
        private Guid _gespid = Guid.Empty;

        [ViewLogicState()]
        private bool _pbOn;

        #endregion

        #region ... Inits ...

        public GespracheEditVL() : base()
        {
        }

        #endregion

        /// <summary>
        /// Also serves as the key for the access-right check in OnEnableDisable.
        /// </summary>
        protected override string ViewID
        {
            get
            {
                return "GESPRACHE";
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // Read-only mode clears the filters so that inactive lookup entries still show for
            // existing records; the other modes show only active entries.
            if (IsReadOnlyMode )
            {
                this.ThemaList.Filter = null;
                this.EreignisList.Filter = null;
                this.ReiterTypList.Filter = null;
            }
            else 
            {
                this.ThemaList.Filter = x => x.BO.IsActive;
                this.EreignisList.Filter = x => x.BO.IsActive;
                this.ReiterTypList.Filter = x => x.BO.IsActive;
            }

            if (IsCreateNewMode)
            {
                // A failed parse leaves 0, in which case nothing is created and CurrentGESP stays
                // null.
                int.TryParse(this.Parameters["BewohnerID"], out _bewohnerid);
                if (_bewohnerid != 0)
                {
                    var x = await DORRIVIKApplicationSource.Application.CoreBackend.CreateGesprache(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
                    this.CurrentGESP = x.Payload;
                    // During loading, the PBOn setter only records the flag when
                    // AsyncLoadingInProgress is true; otherwise it would create or drop a
                    // Pflegebericht as a side effect.
                    PBOn = this.CurrentGESP.Pflegebericht != null;
                }
            }
            else
            {
                // With the default parameter, Guid.Empty parses successfully and is passed to
                // LoadGESP.
                if (Guid.TryParse(this.Parameters["GespracheID"], out _gespid))
                {
                    this.CurrentGESP = await LoadGESP(_gespid);
                    if (this.CurrentGESP != null)
                    {
                        if (IsEditMode)// Kopieren
                        {
                            // Edit mode copies the record: a new GlobalID, ID -1, creation and
                            // modification stamps for the current user and now, and a new date, so
                            // saving writes a separate record.
                            this.CurrentGESP.BO.GlobalID = Guid.NewGuid();
                            this.CurrentGESP.BO.ID = -1;
                            this.CurrentGESP.BO.CreatedOn = DateTimeOffset.Now;
                            this.CurrentGESP.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                            this.CurrentGESP.BO.ModifiedOn = DateTimeOffset.Now;
                            this.CurrentGESP.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                            this.CurrentGESP.BO.GespracheDatum = DateTimeOffset.Now;

                            if (this.CurrentGESP.Pflegebericht != null) 
                            {
                                // The attached Pflegebericht receives its own new identity and the
                                // copy's stamps. Both event dates take the new conversation date,
                                // and ReferenceGuid points at the copy's new GlobalID instead of
                                // the original's.
                                this.CurrentGESP.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                                this.CurrentGESP.Pflegebericht.BO.ID = -1;
                                this.CurrentGESP.Pflegebericht.BO.CreatedOn = this.CurrentGESP.BO.CreatedOn;
                                this.CurrentGESP.Pflegebericht.BO.CreatedBy = this.CurrentGESP.BO.CreatedBy;
                                this.CurrentGESP.Pflegebericht.BO.ModifiedOn = this.CurrentGESP.BO.CreatedOn;
                                this.CurrentGESP.Pflegebericht.BO.ModifiedBy = this.CurrentGESP.BO.CreatedBy;
                                this.CurrentGESP.Pflegebericht.BO.EreignisDatum = this.CurrentGESP.BO.GespracheDatum;
                                this.CurrentGESP.Pflegebericht.BO.EreignisDatum2 = this.CurrentGESP.BO.GespracheDatum;
                                this.CurrentGESP.Pflegebericht.BO.ReferenceGuid = this.CurrentGESP.BO.GlobalID;
                            }
                            else 
                                if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Gesprache) == true)
                                this.CurrentGESP.Pflegebericht = CreatePB(this.CurrentGESP.BO.BewohnerID, this.CurrentGESP.BO.GespracheDatum, this.CurrentGESP.BO.GlobalID, ReferenceFromEnum.Gesprache);


                            // The record is loaded again rather than taken from CurrentGESP,
                            // because CurrentGESP now carries the copy's identity and stamps.
                            this.OriginalGESP = await LoadGESP(_gespid); 

                        }

                        if (this.CurrentGESP.Pflegebericht != null)
                            this.PBOn = true;
                        else
                            this.PBOn = false;

                    }
                }
            }
            // Makes the prepared state the baseline, so the copy edits above do not count toward
            // OnHasChanges; only later user edits do.
            if (this.CurrentGESP != null)
                this.CurrentGESP.AcceptChanges();
        }

        /// <summary>
        /// Changes count only in create or edit mode, so read-only views never report unsaved
        /// changes.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (this.CurrentGESP != null)
                if (this.IsEditMode || this.IsCreateNewMode)
                    return this.CurrentGESP.IsChanged;
            return false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);
            // The navigation is not awaited.
            if (this.CurrentGESP == null)
                this.NavigateBackAsync();
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        #region ... Save/Delete/Verify  ...
        protected override async Task<bool> OnVerifyDataAsync()
        {

            // The base checks run first, and their failure ends verification without the checks
            // below.
            if (await base.OnVerifyDataAsync() == false)
                return false;

            if (this.CurrentGESP.BO.ThemaID.HasValue == false)
            {
                await ShowMessageBoxAsync(GetStringTranslation("ThemaFehler", "Choose 'Thema' please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            // Dauer is optional, but a set value must lie within 0 to 180 inclusive: 180 passes,
            // 181 and -1 fail.
            if (this.CurrentGESP.BO.Dauer.HasValue)
                if (this.CurrentGESP.BO.Dauer.Value < 0 || this.CurrentGESP.BO.Dauer.Value > 180)
                {
                    await ShowMessageBoxAsync(GetStringTranslation("DauerFehler", "'Dauer' must be between 0 - 180."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                    return false;
                }
            return true;
        }

        protected override async Task<bool> OnSaveDataAsync()
        {
            if (await base.OnSaveDataAsync() == false)
                return false;

            // Create mode stamps creator and modifier with the current user and now, copies these
            // stamps to the attached Pflegebericht, and writes once.
            if (IsCreateNewMode)
            {
                this.CurrentGESP.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                this.CurrentGESP.BO.ModifiedOn = DateTimeOffset.Now;
                this.CurrentGESP.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                this.CurrentGESP.BO.CreatedOn = DateTimeOffset.Now;
                if (this.CurrentGESP.Pflegebericht != null)
                {
                    this.CurrentGESP.Pflegebericht.BO.ModifiedBy = this.CurrentGESP.BO.ModifiedBy;
                    this.CurrentGESP.Pflegebericht.BO.ModifiedOn = this.CurrentGESP.BO.ModifiedOn;
                    this.CurrentGESP.Pflegebericht.BO.CreatedBy = this.CurrentGESP.BO.CreatedBy;
                    this.CurrentGESP.Pflegebericht.BO.CreatedOn = this.CurrentGESP.BO.CreatedOn;
                }
                var x = await DORRIVIKApplicationSource.Application.CoreBackend.WriteGesprache(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentGESP);
                if (x == null || x.HasError)
                    return false;
                // Accepting changes after a successful write makes OnHasChanges report false.
                CurrentGESP.AcceptChanges();
            }
            else if (IsEditMode) // edit mode is kopieren
            {
                // The same saveid, derived from the original's GlobalID, is passed to both writes
                // below.
                Guid? saveid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(this.OriginalGESP.GlobalID, this.OriginalGESP.GlobalID);

                // The original is kept but marked inactive and stamped as modified by the current
                // user.
                this.OriginalGESP.BO.IsActive = false;
                this.OriginalGESP.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                this.OriginalGESP.BO.ModifiedOn = DateTimeOffset.Now;

                this.CurrentGESP.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                this.CurrentGESP.BO.ModifiedOn = DateTimeOffset.Now;
                this.CurrentGESP.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                this.CurrentGESP.BO.CreatedOn = DateTimeOffset.Now;

                if (this.CurrentGESP.Pflegebericht != null)
                {
                    this.CurrentGESP.Pflegebericht.BO.ModifiedBy = this.CurrentGESP.BO.ModifiedBy;
                    this.CurrentGESP.Pflegebericht.BO.ModifiedOn = this.CurrentGESP.BO.ModifiedOn;
                    this.CurrentGESP.Pflegebericht.BO.CreatedBy = this.CurrentGESP.BO.CreatedBy;
                    this.CurrentGESP.Pflegebericht.BO.CreatedOn = this.CurrentGESP.BO.CreatedOn;
                }

                // The original is written first, and a failed write stops before the copy is sent.
                // A failure of the second write returns false after the first write has already
                // gone out.
                var x = await DORRIVIKApplicationSource.Application.CoreBackend.WriteGesprache(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, this.OriginalGESP,saveid);
                if (x == null || x.HasError)
                {
                    // x may be null, in which case the error message falls back to
                    // ServiceErrorCodeEnum.GeneralError.
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(x?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError),string.Empty, MessageButton.OK);
                    return false;
                }

                x =  await DORRIVIKApplicationSource.Application.CoreBackend.WriteGesprache(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentGESP,saveid);
                if (x == null || x.HasError)
                {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(x?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }
                OriginalGESP.AcceptChanges();
                CurrentGESP.AcceptChanges();
            }
            // Read-only mode writes nothing and reports success.
            return true;
        }

        #endregion

        #region ... Methods ...

        /// <summary>
        /// Returns null for a missing response or an error response, and callers treat null as
        /// nothing loaded.
        /// </summary>
        private async Task<GespracheBO> LoadGESP(Guid gespid)
        {
            var x = await DORRIVIKApplicationSource.Application.CoreBackend.GetGesprache(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, gespid);
            if (x == null || x.HasError)
                return null;
            return x.Payload;
        }

        #endregion

        #region ... Persisting ...

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }

        #endregion

        #region ... Parameter / Object  Initializations ...

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            // All parameter values are strings and are parsed in OnLoadDataAsync: GespracheID as a
            // Guid, BewohnerID as an int.
            this.Parameters.Add("GespracheID", Guid.Empty.ToString());
            this.Parameters.Add("BewohnerID", "0");
            this.Parameters.Add("CreateNew", "0");
            this.Parameters.Add("EditMode", "0");
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            // The key must match the lookup in the SaveCommand getter.
            this.Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
        }

        public PageCommand SaveCommand
        {
            get
            {
                // Searched on every access; it returns null if the command list lacks this key.
                return this.Commands.FirstOrDefault(x => x.Key == "SaveCommand") as PageCommand;
            }
        }

        protected  override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            this.FeatureStates.Add(new FeatureState("PflegeberichtFS"));
        }

        public FeatureState PflegeberichtFS
        {
            get
            {
                // Matched by the name registered in OnInitializeFeatureStates.
                return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS");
            }
        }

        #endregion

        #region ... Properties ...

        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (_ereignisList == null)
                {
                    // Read-only mode lists all ordered items so that values on existing records
                    // resolve; the other modes list only the active items. OnLoadDataAsync then
                    // applies a matching filter.
                    _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                }
                return _ereignisList;
            }
        }

        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (_reiterTypList == null)
                {
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered : DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems);
                }
                return _reiterTypList;
            }
        }


        public CollectionView<LookUpItemBO> ThemaList
        {
            get
            {
                if (_themaList == null)
                {
                    _themaList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Thema).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Thema).ActiveItems);
                }
                return _themaList;
            }
        }

        /// <summary>
        /// Unlike the other three lists, this one gets no filter in OnLoadDataAsync, so only its
        /// source decides what appears.
        /// </summary>
        public CollectionView<LookUpItemBO> EinschatzungList
        {
            get
            {
                if(_einschatzungList == null)
                {
                    _einschatzungList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.GespracheEinschatzung).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.GespracheEinschatzung).ActiveItems);
                }
                return _einschatzungList;
            }
        }

         public GespracheBO CurrentGESP
        {
            get
            {
                return _currentGESP;
            }
            set
            {
                // Assigning the same value again raises no notification.
                if (value == this.CurrentGESP)
                    return;
                _currentGESP = value;
                OnPropertyChanged("CurrentGESP");
            }
        }



         public GespracheBO OriginalGESP
         {
             get
             {
                 return _originalGESP;
             }
             set
             {
                 if (value == this.OriginalGESP)
                     return;
                 _originalGESP = value;
                 OnPropertyChanged("OriginalGESP");
             }
         }

         /// <summary>
         /// Besides storing the flag, a toggle outside loading changes the attached Pflegebericht
         /// and refreshes the enable states.
         /// </summary>
         public bool PBOn
         {
             get
             {
                 return _pbOn;
             }
             set
             {
                 if (value == PBOn)
                     return;

                 if (AsyncLoadingInProgress == false)
                 {
                     // _pbOn still holds the old value here. Turning the flag on creates a new
                     // Pflegebericht from the record's BewohnerID, date and GlobalID, and turning
                     // it off detaches the existing one.
                     if (_pbOn == false)
                         CurrentGESP.Pflegebericht = CreatePB(CurrentGESP.BO.BewohnerID, CurrentGESP.BO.GespracheDatum, CurrentGESP.BO.GlobalID, ReferenceFromEnum.Gesprache);
                     else
                         this.CurrentGESP.Pflegebericht = null;

                 }
                 _pbOn = value;
                 OnPropertyChanged("PBOn");
                 // PflegeberichtFS depends on PBOn, so it has to be re-evaluated after every
                 // toggle.
                 EnableDisable();
             }
         }
        #endregion

        #region ... Events ...

        /// <summary>
        /// Navigates back only when SaveDataAsync reports success, and stays on the view after a
        /// failed save.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (await SaveDataAsync() == false)
                return;
            NavigateBackAsync();
        }

        #endregion

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();
            // Going back is blocked only while a save is running.
            GoBackCommand.Enabled = !AsyncSavingInProgress;
            // Saving requires that no load or save is running, create or edit mode, the Insert
            // right on ViewID, and that emergency mode is off. Edit mode also needs Insert,
            // because it writes a new copy.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;
            // A null setting counts as not hidden, so the feature shows by default.
            PBEreignisFS.Visible = !DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Gesprache).GetValueOrDefault();
        }
    }
}
