/*
 * Drives a screen that creates, edits or shows one ExtDokumentBO record together with its file
 * content. OnLoadDataAsync reads the navigation parameters declared in OnInitializeParameters: in
 * create mode it asks the backend to create a record for a BewohnerID and category, otherwise it
 * loads the record by ExtDokumentID. A picked or photographed file is held as Base64 text in
 * Content, checked by OnVerifyDataAsync and written by OnSaveDataAsync. An edit never overwrites
 * the loaded record; it closes a second copy by setting Bis and writes the current copy as a new
 * entry. OnEnableDisable gates every command by mode, running load or save, access right and
 * emergency mode.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Fields marked ViewLogicState hold the parsed IDs, the record, its original copy and the file
    /// content; the two lookup views carry no such mark and are rebuilt on first access.
    /// </summary>
    [Serializable]
    public class ExtDokumentEditVL : DORRIVIKViewLogicBase
    {
        #region --- members ---

        /// <summary>
        /// Filled by Int32.TryParse of the BewohnerID parameter in create mode; it stays 0 for
        /// non-numeric text, and 0 blocks the backend create call.
        /// </summary>
        [ViewLogicState]
        private Int32 _bewohnerid;

        /// <summary>
        /// Built lazily by DokumentKategorieList; its Filter is replaced in OnLoadDataAsync.
        /// </summary>
        private CollectionView<LookUpItemBO> _dokumentKategorieList;
        private CollectionView<LookUpItemBO> _verfugungTypList;

        /// <summary>
        /// Parsed from ExtDokumentID outside create mode; the default parameter is the text of
        /// Guid.Empty, which parses successfully, so a load is still attempted with that value.
        /// </summary>
        [ViewLogicState]
        private Guid _verfid = Guid.Empty;

        /// <summary>
        /// The record on screen; in edit mode it becomes the new version that is written with a
        /// fresh GlobalID.
        /// </summary>
        [ViewLogicState]
        private ExtDokumentBO _currentEXTDOK;

        /// <summary>
        /// File content as Base64 text; empty until a file is picked, a photo is taken, or the
        /// stored binary is fetched during verify or launch.
        /// </summary>
        [ViewLogicState]
        private String _content;

        /// <summary>
        /// Separate second load of the same record, set only in edit mode; on save its Bis is set
        /// to the new document date and it is written back without content.
        /// </summary>
        [ViewLogicState]
        private ExtDokumentBO _originalEXTDOK;
        #endregion

        #region --- construction ---
        public ExtDokumentEditVL() : base()
        {
        }
        #endregion

        #region --- public properties ---

        /// <summary>
        /// Key used with GetAccessRight in OnEnableDisable, so every command's Insert check depends
        /// on this value.
        /// </summary>
        protected override string ViewID
        {
            get { return "VERFDOC"; }
        }

        #endregion

        #region --- overrides ---
        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// When the local BinaryDataBO list changes, the record is fetched again only to copy its
        /// HasContentInLocalDB flag, and command states are recomputed so LaunchFileCommand can
        /// become enabled.
        /// </summary>
        protected override async void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
            if (t == typeof(BinaryDataBO))
            {
                if (CurrentEXTDOK != null)
                {
                    // Going through LoadEXTDOK also schedules another binary data update for the
                    // same ID.
                    ExtDokumentBO bo = await LoadEXTDOK(CurrentEXTDOK.GlobalID);
                    // Only the flag is copied, so any unsaved edits held in CurrentEXTDOK are
                    // kept.
                    if (bo != null)
                        CurrentEXTDOK.HasContentInLocalDB = bo.HasContentInLocalDB;
                    EnableDisable();
                }
            }
        }

        protected override void OnLocalBOChanged(Object BO)
        {
            base.OnLocalBOChanged(BO);
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();
            // Read-only mode clears both filters so inactive entries remain visible; the other
            // modes list only items whose IsActive is true.
            if (IsReadOnlyMode)
            {
                DokumentKategorieList.Filter = null;
                VerfugungTypList.Filter = null;
            }
            else
            {
                DokumentKategorieList.Filter = x => x.BO.IsActive;
                VerfugungTypList.Filter = x => x.BO.IsActive;
            }

            if (IsCreateNewMode)
            {
                // TryParse writes 0 for non-numeric text, the same as the default parameter "0".
                Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);
                // The DokumentKategorie default "-1" fails the >= 0 test; e.g. "-1" gives -1,
                // creation is skipped, CurrentEXTDOK stays null and OnNavigatedTo navigates back.
                Int32.TryParse(Parameters["DokumentKategorie"], out Int32 intEXT);
                if (_bewohnerid != 0 && intEXT >= 0 && Enum.IsDefined(typeof(EnumDokumentKategorie), intEXT))
                {
                    var response = await DORRIVIKApplicationSource.Application.CoreBackend.CreateExtDokument(
                        DORRIVIKApplicationSource.Application.CurrentAccount
                    , DORRIVIKApplicationSource.Application.CurrentMandant
                    , _bewohnerid
                    , (EnumDokumentKategorie)intEXT);
                    CurrentEXTDOK = response.Payload;
                    // AcceptChanges sets the baseline, so OnHasChanges reports only edits made
                    // after creation.
                    CurrentEXTDOK.AcceptChanges();
                }
            }
            else
            {
                // Otherwise an existing record is loaded by ExtDokumentID; a GUID that fails to
                // parse leaves CurrentEXTDOK null.
                Boolean bresult = Guid.TryParse(Parameters["ExtDokumentID"], out _verfid);
                if (bresult == true)
                {
                    CurrentEXTDOK = await LoadEXTDOK(_verfid);
                    if (CurrentEXTDOK != null)
                    {
                        // Edit mode prepares a new version: creation time and document date become
                        // now and Bis is cleared, while OriginalEXTDOK keeps the stored values for
                        // closing in OnSaveDataAsync.
                        if (IsEditMode)
                        {
                            CurrentEXTDOK.BO.CreatedOn = DateTimeOffset.Now;
                            CurrentEXTDOK.BO.DokumentDatum = CurrentEXTDOK.BO.CreatedOn;
                            CurrentEXTDOK.BO.Bis = null;
                            OriginalEXTDOK = await LoadEXTDOK(_verfid);
                        }
                        // Runs after the presets above, so those preset values do not count as
                        // user changes.
                        CurrentEXTDOK.AcceptChanges();
                    }
                }
            }
        }
        //----------------------------------------------------------------------
        protected override bool OnHasChanges()
        {
            // Only create and edit modes can report changes; a missing record or any other mode
            // always reports none.
            if (CurrentEXTDOK != null)
            {
                if (IsEditMode || IsCreateNewMode)
                {
                    return CurrentEXTDOK.IsChanged;
                }
            }
            return false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);
            // A null record means creation was skipped or loading failed, so the page leaves at
            // once.
            if (CurrentEXTDOK == null)
            {
                NavigateBackAsync();
            }
        }
        //----------------------------------------------------------------------
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }
        //----------------------------------------------------------------------
        protected override async Task<Boolean> OnVerifyDataAsync()
        {
            // Checks run in order and stop at the first failure, showing a message for most of
            // them; the last step fetches stored content so OnSaveDataAsync has a file to write.
            if (!await base.OnVerifyDataAsync())
                return false;

            if (CurrentEXTDOK == null)
                return false;
            // A new record needs a file; an edit may keep the stored one.
            if (IsCreateNewMode && String.IsNullOrEmpty(Content))
            {
                await ShowMessageBoxAsync(GetStringTranslation("InhaltFehler", "Choose file please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error", "Error"), MessageButton.OK);
                return false;
            }
            if (CurrentEXTDOK.BO.DokumentDatum == null)
            {
                await ShowMessageBoxAsync(GetStringTranslation("DokumentDatumFehler", "Enter document date please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error", "Error"), MessageButton.OK);
                return false;
            }

            // Only a strictly later date is refused; a date equal to now passes.
            if (CurrentEXTDOK.BO.DokumentDatum > DateTimeOffset.Now)                      // no future date
            {
                await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_NoFutureDate", "Date cannot be in the future."),
                    DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            // Past the create check, empty Content means no new file was chosen, so the stored
            // binary is read back as Base64 for the new version.
            if (String.IsNullOrEmpty(Content) && CurrentEXTDOK.HasContentInLocalDB)      // content of file maybe is not in Content when loaded from local db
            {
                var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetBinaryData(DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    DORRIVIKApplicationSource.Application.CurrentUser,
                    CurrentEXTDOK.GlobalID, EnumBinaryDataType.ExtDokument);
                if (response == null || response.HasError)
                {
                    await ShowMessageBoxAsync(GetStringTranslation("BinDataFehler", "Unable to obtain content of original file."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error", "Error"), MessageButton.OK);
                    return false;
                }
                // If conversion throws, Content becomes null but verification still returns true.
                try
                {
                    Content = response.Payload.ToBase64String();
                    response.Payload.Dispose();
                }
                catch (Exception)
                {
                    Content = null;
                }
            }
            return true;
        }
        //----------------------------------------------------------------------
        protected override async Task<Boolean> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
                return false;
            // A new record gets the current user and time as both creator and modifier, then is
            // written with its Base64 content.
            if (IsCreateNewMode)
            {
                CurrentEXTDOK.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentEXTDOK.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentEXTDOK.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentEXTDOK.BO.CreatedOn = DateTimeOffset.Now;
                var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteExtDokument(
                    DORRIVIKApplicationSource.Application.CurrentAccount
                    , DORRIVIKApplicationSource.Application.CurrentMandant
                    , CurrentEXTDOK
                    , Content);
                // On failure no message is shown here and the record keeps its changed state.
                if (response == null || response.HasError)
                    return false;
                CurrentEXTDOK.AcceptChanges();
            }
            else if (IsEditMode)
            {
                // ID -1 together with the new GlobalID makes the save write a separate entry
                // instead of updating the loaded one.
                CurrentEXTDOK.BO.GlobalID = Guid.NewGuid();     // Neuer Eintrag mit neuem Sync Key
                CurrentEXTDOK.BO.ID = -1;
                // The original is written first with null content and Bis set to the new document
                // date, so the old version ends where the new one starts.
                OriginalEXTDOK.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                OriginalEXTDOK.BO.ModifiedOn = DateTimeOffset.Now;
                OriginalEXTDOK.BO.Bis = CurrentEXTDOK.BO.DokumentDatum;
                ServiceResponse<ExtDokumentBO> response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteExtDokument(
                    DORRIVIKApplicationSource.Application.CurrentAccount
                    , DORRIVIKApplicationSource.Application.CurrentMandant
                    , OriginalEXTDOK, null);

                if (response == null || response.HasError)
                {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.OK);
                    return false;
                }
                // The new version is written only after the original succeeded; if this write
                // fails, the original is already stored with its Bis set.
                response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteExtDokument(
                    DORRIVIKApplicationSource.Application.CurrentAccount
                    , DORRIVIKApplicationSource.Application.CurrentMandant
                    , CurrentEXTDOK, Content);


                if (response == null || response.HasError)
                {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.OK);
                    return false;
                }
                // Both copies are marked unchanged, so OnHasChanges returns false afterwards.
                OriginalEXTDOK.AcceptChanges();
                CurrentEXTDOK.AcceptChanges();

            }

            return true;
        }
        #endregion

        #region --- private methods ---

        /// <summary>
        /// Returns null on a null or failed response; otherwise it awaits scheduling a binary data
        /// update for the same ID, using the current user's login and password and TimeSpan.Zero,
        /// then returns the payload.
        /// </summary>
        private async Task<ExtDokumentBO> LoadEXTDOK(Guid extdokid)
        {
            var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetExtDokument(
                DORRIVIKApplicationSource.Application.CurrentAccount
                , DORRIVIKApplicationSource.Application.CurrentMandant
                , extdokid);

            if (response == null || response.HasError)
                return null;

            await DORRIVIKApplicationSource.Application.CoreBackend.ScheduleUpdateBinaryData(
                DORRIVIKApplicationSource.Application.CurrentAccount
                , DORRIVIKApplicationSource.Application.CurrentMandant
                , DORRIVIKApplicationSource.Application.CurrentUser.BO.Login
                , DORRIVIKApplicationSource.Application.CurrentUser.BO.Password
                , extdokid
                , EnumBinaryDataType.ExtDokument
                , TimeSpan.Zero);

            return response.Payload;
        }

        #endregion

        #region --- persistence ---

        public override void OnSaveState(IDictionary<String, Object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<String, Object> storage)
        {
            base.OnLoadState(storage);
        }


        #endregion

        #region -- loading --

        /// <summary>
        /// The defaults for DokumentKategorie and BewohnerID fail the checks in OnLoadDataAsync, so
        /// creating a record needs both set to valid values.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            Parameters.Add("ExtDokumentID", Guid.Empty.ToString());
            Parameters.Add("DokumentKategorie", "-1");
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
        }

        #endregion

        #region --- commands ---

        /// <summary>
        /// Each command is stored under a key that the properties below look up with
        /// FirstOrDefault; the key strings must match exactly or the property returns null.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("PickFileCommand", OnPickFileCommand));
            Commands.Add(new PageCommand("CapturePhotoCommand", OnCapturePhotoCommand));
            Commands.Add(new PageCommand("LaunchFileCommand", OnLaunchFileCommand));
        }

        public PageCommand SaveCommand
        {
            get { return this.Commands.FirstOrDefault(x => x.Key == "SaveCommand") as PageCommand; }
        }

        public PageCommand PickFileCommand
        {
            get { return this.Commands.FirstOrDefault(x => x.Key == "PickFileCommand") as PageCommand; }
        }

        public PageCommand CapturePhotoCommand
        {
            get { return this.Commands.FirstOrDefault(x => x.Key == "CapturePhotoCommand") as PageCommand; }
        }

        public PageCommand LaunchFileCommand
        {
            get { return this.Commands.FirstOrDefault(x => x.Key == "LaunchFileCommand") as PageCommand; }
        }


        #endregion

        #region --- feature states ---
        /// <summary>
        /// VerfugungFS visibility is set in OnEnableDisable from the record's category; ReadOnlyFS
        /// is disabled there in every case.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            FeatureStates.Add(new FeatureState("VerfugungFS"));
            FeatureStates.Add(new FeatureState("ReadOnlyFS"));
        }

        public FeatureState VerfugungFS
        {
            get { return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "VerfugungFS"); }
        }

        public FeatureState ReadOnlyFS
        {
            get { return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "ReadOnlyFS"); }
        }

        #endregion

        #region --- properties ---
        /// <summary>
        /// Built once on first read: read-only mode uses the Ordered cache, other modes only
        /// ActiveItems; because the view is cached, the mode at first access decides the source.
        /// </summary>
        public CollectionView<LookUpItemBO> DokumentKategorieList
        {
            get
            {
                if (_dokumentKategorieList == null)
                {
                    _dokumentKategorieList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.DokumentKategorie).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.DokumentKategorie).ActiveItems);
                }
                return _dokumentKategorieList;
            }
        }

        public CollectionView<LookUpItemBO> VerfugungTypList
        {
            get
            {
                if (_verfugungTypList == null)
                {
                    _verfugungTypList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.VerfugungTyp).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.VerfugungTyp).ActiveItems);
                }
                return _verfugungTypList;
            }
        }

        /// <summary>
        /// PropertyChanged is raised only when the new value differs by !=.
        /// </summary>
        public ExtDokumentBO CurrentEXTDOK
        {
            get
            {
                return _currentEXTDOK;
            }
            set
            {
                if (value != CurrentEXTDOK)
                {
                    _currentEXTDOK = value;
                    OnPropertyChanged("CurrentEXTDOK");
                }
            }
        }

        /// <summary>
        /// String comparison is by value, so assigning the same text raises no notification.
        /// </summary>
        public String Content
        {
            get
            {
                return _content;
            }
            set
            {
                if (value != Content)
                {
                    _content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        public ExtDokumentBO OriginalEXTDOK
        {
            get
            {
                return _originalEXTDOK;
            }
            set
            {
                if (value != OriginalEXTDOK)
                {
                    _originalEXTDOK = value;
                    OnPropertyChanged("OriginalEXTDOK");
                }
            }
        }
        #endregion

        #region --- command methods ---

        /// <summary>
        /// Navigates back only when SaveDataAsync reports success; on failure the page stays open.
        /// </summary>
        private async void OnSaveCommand()
        {
            Boolean success = await SaveDataAsync();
            if (!success)
                return;
            NavigateBackAsync();
        }

        /// <summary>
        /// Reads the whole stream into one array sized by its Length, stores it as Base64 and takes
        /// the file name as DokumentName.
        /// </summary>
        private async void OnPickFileCommand()
        {
            var result = await PickFileAsync(FileTypeEnum.Any);
            if (result != null)
            {
                try
                {
                    Byte[] bytes = new Byte[result.Filecontent.Length];
                    result.Filecontent.Read(bytes, 0, (int)result.Filecontent.Length);
                    Content = Convert.ToBase64String(bytes);
                    CurrentEXTDOK.BO.DokumentName = result.Filename;
                }
                catch (Exception)
                {
                    // On a read failure, create mode clears name and content so SaveCommand turns
                    // off again; edit mode keeps its previous values.
                    if (IsCreateNewMode)
                    {
                        CurrentEXTDOK.BO.DokumentName = null;
                        Content = null;
                    }
                }
                finally
                {
                    // The stream is disposed whether reading succeeded or not.
                    result.Filecontent.Dispose();
                }

            }
            // Command states are recomputed, since SaveCommand in create mode depends on Content.
            EnableDisable();
        }

        /// <summary>
        /// Works like picking a file, except the name comes from the CapturedFileName translation
        /// with "photo.jpg" as fallback.
        /// </summary>
        private async void OnCapturePhotoCommand()
        {
            Stream captured = await CapturePhotoAsync();
            if (captured != null)
            {
                try
                {
                    Byte[] bytes = new Byte[captured.Length];
                    captured.Read(bytes, 0, (int)captured.Length);
                    Content = Convert.ToBase64String(bytes);
                    CurrentEXTDOK.BO.DokumentName = GetStringTranslation("CapturedFileName", "photo.jpg");
                }
                catch (Exception)
                {
                    if (IsCreateNewMode)
                    {
                        CurrentEXTDOK.BO.DokumentName = null;
                        Content = null;
                    }
                }
                finally
                {
                    captured.Dispose();
                }
            }
            EnableDisable();
        }

        /// <summary>
        /// Uses Content if present, otherwise fetches the stored binary first; the Base64 text is
        /// decoded and opened under DokumentName through a memory stream that is disposed after
        /// LaunchFileAsync completes.
        /// </summary>
        private async void OnLaunchFileCommand()
        {
            if (CurrentEXTDOK == null)
                return;

            // Without a DokumentName nothing is launched.
            if (String.IsNullOrEmpty(CurrentEXTDOK.BO.DokumentName))
                return;

            if (String.IsNullOrEmpty(Content))
            {
                var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetBinaryData(DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    DORRIVIKApplicationSource.Application.CurrentUser,
                    CurrentEXTDOK.GlobalID, EnumBinaryDataType.ExtDokument);

                if (response == null || response.HasError)
                    return;

                try
                {
                    Content = response.Payload.ToBase64String();
                    response.Payload.Dispose();
                }
                catch (Exception)
                {
                    Content = null;
                }
            }

            Byte[] bytes = null;
            try
            {
                // FromBase64String throws on null or malformed text; both cases end in a silent
                // return.
                bytes = Convert.FromBase64String(Content);
            }
            catch (Exception)
            {
                bytes = null;
            }
            if (bytes == null)
                return;

            using (MemoryStream ms = new MemoryStream(bytes))
            {
                await LaunchFileAsync(CurrentEXTDOK.BO.DokumentName, ms);
            }
        }

        #endregion --- command methods ---

        #region --- enabling  ---
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Going back stays possible while loading but not while saving.
            GoBackCommand.Enabled = !AsyncSavingInProgress;

            // Save needs no running load or save, create mode with Content or edit mode, the
            // Insert right and no emergency mode; e.g. create mode with empty Content stays
            // disabled until a file is picked.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode && !String.IsNullOrEmpty(Content) || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;

            PickFileCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;

            CapturePhotoCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;

            // Launch also needs content, stored locally or already in Content; a null record
            // counts as having no local content.
            LaunchFileCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode && ((CurrentEXTDOK != null ? CurrentEXTDOK.HasContentInLocalDB : false) || !String.IsNullOrEmpty(Content));

            if (CurrentEXTDOK != null)
            {
                // VerfugungFS shows only when the category ID maps to a cached lookup item whose
                // ValueName is "VERFUEGUNG"; a null record, null category or unknown ID hides it.
                if (CurrentEXTDOK.BO.DokumentKategorieID != null)
                {
                    LookUpItemBO LU = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.DokumentKategorie).FirstOrDefault(x => x.ID == CurrentEXTDOK.BO.DokumentKategorieID);
                    if (LU != null && LU.BO.ValueName == "VERFUEGUNG")
                        VerfugungFS.Visible = true;
                    else
                    {
                        VerfugungFS.Visible = false;
                    }

                }
                else
                {
                    VerfugungFS.Visible = false;
                }
            }
            else
            {
                VerfugungFS.Visible = false;
            }

            ReadOnlyFS.Enabled = false;
        }
        #endregion

    }

}
