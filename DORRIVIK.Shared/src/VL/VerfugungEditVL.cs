/*
 * Edit logic for one VerfugungBO and an optional attached ExtDokumentBO, whose file content is
 * kept as base64 in Content. OnLoadDataAsync picks a path from Parameters. In create-new mode the
 * backend creates a fresh record for BewohnerID. Otherwise the record named by VerfugungID and its
 * linked document are loaded; in edit mode that loaded record is turned into a new version, and a
 * second load of the same id is kept as OriginalVERFUGUNG. Saving in edit mode writes the original
 * as inactive, with Bis set to the new Von, and then writes the new version; both writes share one
 * serial group id. The file commands replace, open or clear the attachment, and OnEnableDisable
 * gates every command on the busy flags, the mode, the insert right and emergency mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System.IO;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    public class VerfugungEditVL : DORRIVIKViewLogicBase
    {
        #region ViewState Handling

        /// <summary>
        /// Set only in create-new mode, by parsing the BewohnerID parameter; it stays 0 when
        /// parsing fails or the parameter keeps its default.
        /// </summary>
        [ViewLogicStateAttribute]
        private int _bewohnerid = 0;

        /// <summary>
        /// Lookup views are created lazily by their getters and kept for the life of this instance.
        /// The read-only or active-only source chosen on first access therefore sticks.
        /// </summary>
        private CollectionView<LookUpItemBO> _ereignisList = null;
        private CollectionView<ReiterTypBO> _reiterTypList = null;
        private CollectionView<LookUpItemBO> _reanimationList = null;
        private CollectionView<LookUpItemBO> _intensitatList = null;
        private CollectionView<LookUpItemBO> _patientVerfugungList = null;

        #endregion

        #region Constructors

        public VerfugungEditVL() { }

        #endregion

        #region Implement DORRIVIKViewLogicBase

        /// <summary>
        /// Also used as the key for the current user's access rights in OnEnableDisable, so
        /// changing it changes which rights gate the commands.
        /// </summary>
        protected override string ViewID { get { return "VERFDOC"; } }

        protected override void OnInitialize() { base.OnInitialize(); }

        /// <summary>
        /// Reacts to local list changes. A BinaryDataBO change refreshes the local-content flag of
        /// the current document. An ExtDokumentBO change reloads the document linked from the
        /// current record. Since this is async void, callers cannot await it.
        /// </summary>
        protected override async void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(BinaryDataBO))
            {
                if (CurrentEXTDOK != null)
                {
                    // LoadEXTDOK also schedules another binary data update for this document each
                    // time it is called from here.
                    ExtDokumentBO ed = await LoadEXTDOK(CurrentEXTDOK.GlobalID);
                    if (ed != null)
                    {
                        // Only the flag is copied rather than replacing CurrentEXTDOK, so a
                        // document name set by the pick or capture commands stays in place.
                        CurrentEXTDOK.HasContentInLocalDB = ed.HasContentInLocalDB;
                    }

                    // Needed because LaunchFileCommand is enabled by HasContentInLocalDB, which
                    // may have just changed.
                    EnableDisable();
                }
                return;
            }

            if (t == typeof(ExtDokumentBO))
            {
                if (CurrentVERFUGUNG != null)
                {
                    // ExtDokumentID is a nullable Guid; the null comparison and HasValue test the
                    // same thing.
                    if (CurrentVERFUGUNG.BO.ExtDokumentID != null && CurrentVERFUGUNG.BO.ExtDokumentID.HasValue == true)
                    {
                        // Replaces the whole object, and sets it to null when the backend call
                        // fails.
                        CurrentEXTDOK = await LoadEXTDOK(CurrentVERFUGUNG.BO.ExtDokumentID.Value);
                    }
                }
                return;
            }
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // Read-only mode lets every item show; editing limits the choice to active items. This
            // filter applies on top of the getters' own choice between Ordered and ActiveItems.
            if (IsReadOnlyMode == true)
            {
                this.ReanimationList.Filter = null;
                this.IntensitatList.Filter = null;
            }
            else
            {
                this.ReanimationList.Filter = x => x.BO.IsActive;
                this.IntensitatList.Filter = x => x.BO.IsActive;
            }

            if (IsCreateNewMode == true)
            {
                // TryParse writes 0 into _bewohnerid when parsing fails. With the default
                // parameter "0", no record is created, CurrentVERFUGUNG stays null, and
                // OnNavigatedTo then navigates back.
                if (int.TryParse(Parameters["BewohnerID"], out _bewohnerid) == true && _bewohnerid != 0)
                {
                    var vr = await DORRIVIKApplicationSource.Application.CoreBackend.CreateVerfugung(
                    DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    _bewohnerid
                    );

                    CurrentVERFUGUNG = vr.Payload;
                    // A new record starts without an attached document.
                    CurrentEXTDOK = null;
                }
            }
            else
            {
                // The default value Guid.Empty also parses, so a load is attempted with it, and
                // the result depends on the backend.
                if (Guid.TryParse(Parameters["VerfugungID"], out _verfid) == true)
                {
                    CurrentVERFUGUNG = await LoadVERFUGUNG(_verfid);

                    if (CurrentVERFUGUNG != null && CurrentVERFUGUNG.BO.ExtDokumentID.HasValue == true)
                    {
                        // Fetches the active PathVerfue documents for the record's BewohnerID and
                        // picks the one whose GlobalID matches ExtDokumentID. If the linked
                        // document is not in that list, CurrentEXTDOK keeps its prior value.
                        // Unlike LoadEXTDOK, this path schedules no binary data update.
                        var dres = await DORRIVIKApplicationSource.Application.CoreBackend.GetExtDokumentList(
                            DORRIVIKApplicationSource.Application.CurrentAccount,
                            DORRIVIKApplicationSource.Application.CurrentMandant,
                            bewohnerid: CurrentVERFUGUNG.BewohnerID,
                            onlyactive: true,
                            dokkat: EnumDokumentKategorie.PathVerfue);

                        if (dres.HasError == false)
                        {
                            CurrentEXTDOK = dres.Payload.FirstOrDefault(x => x.GlobalID == CurrentVERFUGUNG.BO.ExtDokumentID.Value);
                        }
                    }

                    if (CurrentVERFUGUNG != null)
                    {
                        // In edit mode the loaded record becomes the new version, with a new
                        // GlobalID, ID -1 and audit fields set to now and the current user. The
                        // same id is then loaded again so the stored version can be written as
                        // inactive on save.
                        if (IsEditMode == true)
                        {
                            CurrentVERFUGUNG.BO.GlobalID = Guid.NewGuid();
                            CurrentVERFUGUNG.BO.ID = -1;
                            CurrentVERFUGUNG.BO.CreatedOn = DateTimeOffset.Now;
                            CurrentVERFUGUNG.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                            CurrentVERFUGUNG.BO.ModifiedOn = DateTimeOffset.Now;
                            CurrentVERFUGUNG.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;

                            OriginalVERFUGUNG = await LoadVERFUGUNG(_verfid);
                        }
                    }
                }
            }

            // Resets change tracking after the setup above, so the generated id and audit values
            // do not count toward OnHasChanges; only later user edits do.
            CurrentVERFUGUNG?.AcceptChanges();
        }

        /// <summary>
        /// Returns null on a null or failed result. Otherwise it schedules a binary data update for
        /// the document before returning its metadata; HasContentInLocalDB is refreshed in
        /// OnLocalBOListChanged when BinaryDataBO changes.
        /// </summary>
        private async Task<ExtDokumentBO> LoadEXTDOK(Guid extdokid)
        {
            var res = await DORRIVIKApplicationSource.Application.CoreBackend.GetExtDokument(
                DORRIVIKApplicationSource.Application.CurrentAccount,
                DORRIVIKApplicationSource.Application.CurrentMandant,
                extdokid
                );

            if (res == null || res.HasError == true)
            {
                return null;
            }

            //*damit is auch im local der inhalt
            await DORRIVIKApplicationSource.Application.CoreBackend.ScheduleUpdateBinaryData(
            DORRIVIKApplicationSource.Application.CurrentAccount,
            DORRIVIKApplicationSource.Application.CurrentMandant,
            DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
            DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
            extdokid,
            EnumBinaryDataType.ExtDokument,
            TimeSpan.Zero,
            1);

            return res.Payload;
        }

        /// <summary>
        /// Outside edit and create-new modes this always reports no changes, whatever the record
        /// holds.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentVERFUGUNG != null)
                if (IsEditMode == true || IsCreateNewMode == true) return CurrentVERFUGUNG.IsChanged;

            return false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // This catches every load path that left no record, such as a failed parse, a failed
            // backend call or default parameters, and leaves the view.
            if (CurrentVERFUGUNG == null)
            {
                NavigateBackAsync();
                return;
            }
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        /// <summary>
        /// An id of 0 means nothing was chosen. Each failed check shows a translated message and
        /// stops the save.
        /// </summary>
        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (await base.OnVerifyDataAsync() == false) return false;

            if (CurrentVERFUGUNG.BO.ReanimationID == 0)
            {
                await ShowMessageBoxAsync(GetStringTranslation("ReanimationFehler", "Choose 'Reanimation' please."),
                    DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);

                return false;
            }

            if (CurrentVERFUGUNG.BO.VerfugungID == 0)
            {
                await ShowMessageBoxAsync(GetStringTranslation("PatientverfugungFehler", "Choose 'Patientverfügung' please."),
                    DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Create-new mode makes one write with the document and Content. Edit mode makes two
        /// writes, the old version and then the new one, under one group id. Any other mode returns
        /// true without writing.
        /// </summary>
        protected override async Task<bool> OnSaveDataAsync()
        {
            if (await base.OnSaveDataAsync() == false) return false;

            if (IsCreateNewMode == true)
            {

                // Audit fields are set at save time and override any values that came with the
                // record from CreateVerfugung.
                CurrentVERFUGUNG.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentVERFUGUNG.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentVERFUGUNG.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentVERFUGUNG.BO.CreatedOn = DateTimeOffset.Now;

                var mres = await DORRIVIKApplicationSource.Application.CoreBackend.WriteVerfugung(
                    DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    CurrentVERFUGUNG,
                    CurrentEXTDOK,
                    Content
                    );

                // This branch shows no message box on failure, unlike the edit branch.
                if (mres == null || mres.HasError == true)
                {
                    return false;
                }

                // Clearing the change flags after a successful write makes OnHasChanges report
                // false before OnSaveCommand navigates back.
                CurrentVERFUGUNG.AcceptChanges();

                if (CurrentEXTDOK != null)
                {
                    CurrentEXTDOK.AcceptChanges();
                }
            }
            else
            {
                if (IsEditMode == true)
                {
                    // Both arguments are the original's GlobalID, and the returned id is passed to
                    // both writes below.
                    var saveid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalVERFUGUNG.GlobalID, OriginalVERFUGUNG.GlobalID); //das wird von all dem eingesammelt

                    OriginalVERFUGUNG.BO.IsActive = false;
                    OriginalVERFUGUNG.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                    OriginalVERFUGUNG.BO.ModifiedOn = DateTimeOffset.Now;
                    // The old version's validity ends where the new one begins. If the new Von is
                    // day X, the original's Bis becomes day X.
                    OriginalVERFUGUNG.BO.Bis = CurrentVERFUGUNG.BO.Von;

                    // The original is written first, so if this write fails the new version is
                    // never sent. If the second write fails, this first write has already been
                    // made and is not undone here.
                    var hres = await DORRIVIKApplicationSource.Application.CoreBackend.WriteVerfugung(
                DORRIVIKApplicationSource.Application.CurrentAccount,
                DORRIVIKApplicationSource.Application.CurrentMandant,
                OriginalVERFUGUNG,
                null,
                null,
                saveid);

                    if (hres == null || hres.HasError == true)
                    {
                        // A null result is reported with the general error code.
                        await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(hres?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                        return false;
                    }

                    hres = await DORRIVIKApplicationSource.Application.CoreBackend.WriteVerfugung(
                    DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    CurrentVERFUGUNG,
                    CurrentEXTDOK,
                    Content,
                    saveid);

                    if (hres == null || hres.HasError == true)
                    {
                        await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(hres?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                        return false;
                    }

                    // Change flags are cleared only after both writes succeed, so a failure leaves
                    // every object marked as changed.
                    OriginalVERFUGUNG.AcceptChanges();

                    CurrentVERFUGUNG.AcceptChanges();

                    if (CurrentEXTDOK != null)
                    {
                        CurrentEXTDOK.AcceptChanges();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null on a null or failed result, so callers test the record for null rather than
        /// for errors.
        /// </summary>
        async Task<VerfugungBO> LoadVERFUGUNG(Guid id)
        {
            var sr = await DORRIVIKApplicationSource.Application.CoreBackend.GetVerfugung(
                DORRIVIKApplicationSource.Application.CurrentAccount,
                DORRIVIKApplicationSource.Application.CurrentMandant,
                id);

            if (sr == null || sr.HasError == true)
            {
                return null;
            }

            return sr.Payload;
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

        #region Parameters

        /// <summary>
        /// These are defaults for the keys read in OnLoadDataAsync. Left unchanged, they create no
        /// record and cause a load with Guid.Empty.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            Parameters.Add("VerfugungID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", 0.ToString());

            Parameters.Add("CreateNew", 0.ToString());
            Parameters.Add("EditMode", 0.ToString());
        }

        #endregion

        #region Feature Commands

        /// <summary>
        /// Each command is registered under a string key, and the property getters below look it up
        /// by the same string, so both must be renamed together.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("SaveCommand", () => OnSaveCommand()));
            Commands.Add(new PageCommand("PickFileCommand", () => OnPickFileCommand()));
            Commands.Add(new PageCommand("CapturePhotoCommand", () => OnCapturePhotoCommand()));
            Commands.Add(new PageCommand("LaunchFileCommand", () => OnLaunchFileCommand()));
            Commands.Add(new PageCommand("ClearFileCommand", () => OnClearFileCommand()));
        }

        /// <summary>
        /// FirstOrDefault yields null for an unknown key, and the cast of null then returns null.
        /// </summary>
        public PageCommand SaveCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");
            }
        }

        public PageCommand PickFileCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "PickFileCommand");
            }
        }

        public PageCommand CapturePhotoCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "CapturePhotoCommand");
            }
        }

        public PageCommand LaunchFileCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "LaunchFileCommand");
            }
        }

        public PageCommand ClearFileCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "ClearFileCommand");
            }
        }

        #endregion

        #region Feature States

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            // The name given here must match the lookup string in PflegeberichtFS.
            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
        }

        public FeatureState PflegeberichtFS
        {
            get
            {
                return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS");
            }
        }

        #endregion

        #region ViewProperties

        /// <summary>
        /// Read-only mode uses Ordered, which includes inactive items; other modes use ActiveItems.
        /// The choice is made once, on first access.
        /// </summary>
        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (_ereignisList == null)
                {
                    _ereignisList = new CollectionView<LookUpItemBO>(
                                        IsReadOnlyMode == true ?
                                        DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered :
                                        DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems
                                        );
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
                    _reiterTypList = new CollectionView<ReiterTypBO>(
                                        IsReadOnlyMode == true ?
                                        DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered :
                                        DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems
                                        );
                }
                return _reiterTypList;
            }
        }

        /// <summary>
        /// OnLoadDataAsync sets an additional Filter on this view, which creates it if it does not
        /// exist yet.
        /// </summary>
        public CollectionView<LookUpItemBO> ReanimationList
        {
            get
            {
                if (_reanimationList == null)
                {
                    _reanimationList = new CollectionView<LookUpItemBO>(
                                        IsReadOnlyMode == true ?
                                        DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Reanimation).Ordered :
                                        DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Reanimation).ActiveItems
                                        );
                }
                return _reanimationList;
            }
        }

        public CollectionView<LookUpItemBO> IntensitatList
        {
            get
            {
                if (_intensitatList == null)
                {
                    _intensitatList = new CollectionView<LookUpItemBO>(
                                        IsReadOnlyMode == true ?
                                        DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Intensitat).Ordered :
                                        DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Intensitat).ActiveItems
                                        );
                }
                return _intensitatList;
            }
        }

        public CollectionView<LookUpItemBO> PatientVerfugungList
        {
            get
            {
                if (_patientVerfugungList == null)
                {
                    _patientVerfugungList = new CollectionView<LookUpItemBO>(
                                        IsReadOnlyMode == true ?
                                        DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.PatientenVerfugungTyp).Ordered :
                                        DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.PatientenVerfugungTyp).ActiveItems
                                        );
                }
                return _patientVerfugungList;
            }
        }

        /// <summary>
        /// The setters of the properties below skip the change notification when the same value is
        /// assigned again.
        /// </summary>
        [ViewLogicStateAttribute()]
        private VerfugungBO _currentVERFUGUNG = null;
        public VerfugungBO CurrentVERFUGUNG
        {
            get { return _currentVERFUGUNG; }
            set
            {
                if (value == CurrentVERFUGUNG) return;
                _currentVERFUGUNG = value;
                OnPropertyChanged("CurrentVERFUGUNG");
            }
        }

        [ViewLogicStateAttribute()]
        private VerfugungBO _originalVERFUGUNG = null;
        public VerfugungBO OriginalVERFUGUNG
        {
            get { return _originalVERFUGUNG; }
            set
            {
                if (value == OriginalVERFUGUNG) return;
                _originalVERFUGUNG = value;
                OnPropertyChanged("OriginalVERFUGUNG");
            }
        }

        /// <summary>
        /// Filled by the parse in OnLoadDataAsync and used again there for the second load of
        /// OriginalVERFUGUNG.
        /// </summary>
        [ViewLogicStateAttribute()]
        private Guid _verfid = Guid.Empty;

        [ViewLogicStateAttribute()]
        private ExtDokumentBO _currentEXTDOK = null;
        public ExtDokumentBO CurrentEXTDOK
        {
            get { return _currentEXTDOK; }
            set
            {
                if (value == CurrentEXTDOK) return;
                _currentEXTDOK = value;
                OnPropertyChanged("CurrentEXTDOK");
            }
        }

        /// <summary>
        /// Base64 file content from a pick, capture or download. It is passed to WriteVerfugung on
        /// save, and a null value means no content is sent.
        /// </summary>
        [ViewLogicStateAttribute()]
        private string _content = null;
        public string Content
        {
            get { return _content; }
            set
            {
                if (value == Content) return;
                _content = value;
                OnPropertyChanged("Content");
            }
        }

        #endregion

        #region Command Logic

        /// <summary>
        /// Navigates back only when SaveDataAsync reports success; otherwise the view stays open
        /// with its edits.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (await SaveDataAsync() == false)
                return;

            NavigateBackAsync();
        }

        /// <summary>
        /// Reads the picked file into memory, asks the backend to create a new PathVerfue document
        /// for the record's BewohnerID, and links it to the record. The stream is disposed in every
        /// case, and commands are re-evaluated at the end.
        /// </summary>
        private async void OnPickFileCommand()
        {
            var pickedfile = await PickFileAsync(FileTypeEnum.Document);
            if (pickedfile != null)
            {
                try
                {
                    var buff = new byte[pickedfile.Filecontent.Length];
                    // A single Read call is relied upon to fill the buffer sized from the stream
                    // length.
                    pickedfile.Filecontent.Read(buff, 0, (int)pickedfile.Filecontent.Length);

                    var extres = await DORRIVIKApplicationSource.Application.CoreBackend.CreateExtDokument(
                        DORRIVIKApplicationSource.Application.CurrentAccount,
                        DORRIVIKApplicationSource.Application.CurrentMandant,
                        CurrentVERFUGUNG.BewohnerID,
                        EnumDokumentKategorie.PathVerfue);

                    if (extres.HasError == false)
                    {
                        CurrentEXTDOK = extres.Payload;

                        // Base64 turns every 3 bytes into 4 characters, so a 3 000-byte file
                        // becomes 4 000 characters.
                        this.Content = Convert.ToBase64String(buff);

                        CurrentEXTDOK.BO.DokumentName = pickedfile.Filename;

                        // The record now points to the new document; the previously linked
                        // document is only unlinked here.
                        CurrentVERFUGUNG.BO.ExtDokumentID = CurrentEXTDOK.GlobalID;
                    }

                }
                catch
                {
                    // Only create-new mode resets the attachment. In edit mode, fields already
                    // assigned before the exception keep their values.
                    if (IsCreateNewMode == true)
                    {
                        CurrentEXTDOK = null;//reset
                        this.Content = null;
                    }
                }
                finally
                {
                    pickedfile.Filecontent.Dispose();
                }
            }

            EnableDisable();
        }

        /// <summary>
        /// Follows the same steps as OnPickFileCommand, using the captured stream directly and a
        /// translated default file name.
        /// </summary>
        private async void OnCapturePhotoCommand()
        {
            var capturedfile = await CapturePhotoAsync();
            if (capturedfile != null)
            {
                try
                {
                    var buff = new byte[capturedfile.Length];
                    capturedfile.Read(buff, 0, (int)capturedfile.Length);

                    var extres = await DORRIVIKApplicationSource.Application.CoreBackend.CreateExtDokument(
                        DORRIVIKApplicationSource.Application.CurrentAccount,
                        DORRIVIKApplicationSource.Application.CurrentMandant,
                        CurrentVERFUGUNG.BewohnerID,
                        EnumDokumentKategorie.PathVerfue);

                    if (extres.HasError == false)
                    {
                        CurrentEXTDOK = extres.Payload;

                        this.Content = Convert.ToBase64String(buff);

                        CurrentEXTDOK.BO.DokumentName = GetStringTranslation("CapturedFileName", "photo.jpg");

                        CurrentVERFUGUNG.BO.ExtDokumentID = CurrentEXTDOK.GlobalID;
                    }

                }
                catch
                {
                    if (IsCreateNewMode == true)
                    {
                        CurrentEXTDOK = null;//reset
                        this.Content = null;
                    }
                }
                finally
                {
                    capturedfile.Dispose();
                }
            }

            EnableDisable();
        }

        /// <summary>
        /// Clearing ExtDokumentID as well means a later load of the saved record finds no linked
        /// document.
        /// </summary>
        private void OnClearFileCommand()
        {
            this.CurrentEXTDOK = null;
            this.Content = null;
            CurrentVERFUGUNG.BO.ExtDokumentID = null;

            EnableDisable();
        }

        /// <summary>
        /// Opens the attachment. When Content is empty, it fetches the stored binary data first. It
        /// returns quietly when there is no document or name, the fetch fails, or the base64 does
        /// not decode.
        /// </summary>
        private async void OnLaunchFileCommand()
        {
            if (this.CurrentEXTDOK == null) return;
            if (string.IsNullOrEmpty(this.CurrentEXTDOK.BO.DokumentName)) return;

            if (string.IsNullOrEmpty(this.Content) == true)
            {
                var cres = await DORRIVIKApplicationSource.Application.CoreBackend.GetBinaryData(
                    DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    DORRIVIKApplicationSource.Application.CurrentUser,
                    this.CurrentEXTDOK.GlobalID,
                    EnumBinaryDataType.ExtDokument,
                    false);
                if (cres == null || cres.HasError == true) return;

                try
                {
                    // Caching the data in Content lets the next launch skip the fetch; Content is
                    // then also passed to WriteVerfugung on a later save.
                    this.Content = cres.Payload.ToBase64String();
                    cres.Payload.Dispose();
                }
                catch
                {
                    this.Content = null;
                    return;
                }
            }

            byte[] inMemDoc = null;

            try
            {
                inMemDoc = Convert.FromBase64String(this.Content);
            }
            catch
            {
                inMemDoc = null;
            }

            if (inMemDoc == null) return;

            // The stream is disposed once LaunchFileAsync has completed.
            using (var stream = new MemoryStream(inMemDoc))
            {
                await LaunchFileAsync(CurrentEXTDOK.BO.DokumentName, stream);
            }
        }

        #endregion

        #region EnableDisable

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Going back stays possible while loading, but not while a save is running.
            GoBackCommand.Enabled = !AsyncSavingInProgress;
            // Save, pick and capture share the same condition. It needs the insert right in edit
            // mode too, and it must not be emergency mode.
            SaveCommand.Enabled = (
                                    (AsyncLoadingInProgress == false) &&
                                    (AsyncSavingInProgress == false) &&
                                    (IsCreateNewMode == true || IsEditMode == true) &&
                                    DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert == true &&
                                    DORRIVIKApplicationSource.Application.EmergencyMode == false
                                    );

            PickFileCommand.Enabled = (
                                    (AsyncLoadingInProgress == false) &&
                                    (AsyncSavingInProgress == false) &&
                                    (IsCreateNewMode == true || IsEditMode == true) &&
                                    DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert == true &&
                                    DORRIVIKApplicationSource.Application.EmergencyMode == false
                                    );

            CapturePhotoCommand.Enabled = (
                                    (AsyncLoadingInProgress == false) &&
                                    (AsyncSavingInProgress == false) &&
                                    (IsCreateNewMode == true || IsEditMode == true) &&
                                    DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert == true &&
                                    DORRIVIKApplicationSource.Application.EmergencyMode == false
                                    );

            // Opening depends neither on mode nor on access rights, so read-only users can open
            // the file. It needs either locally stored content or content already in memory.
            LaunchFileCommand.Enabled = (
                                    (AsyncLoadingInProgress == false) &&
                                    (AsyncSavingInProgress == false) &&
                                    (
                                    this.CurrentEXTDOK?.HasContentInLocalDB == true || string.IsNullOrEmpty(this.Content) == false
                                    )
                                    );

            // Clearing uses the same rule as saving and also needs an attached document.
            ClearFileCommand.Enabled = (
                                    (AsyncLoadingInProgress == false) &&
                                    (AsyncSavingInProgress == false) &&
                                    (IsCreateNewMode == true || IsEditMode == true) &&
                                    DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert == true &&
                                    DORRIVIKApplicationSource.Application.EmergencyMode == false &&
                                    this.CurrentEXTDOK != null
                                    );

            // The feature state follows only the busy flags and the mode, not the access rights.
            PflegeberichtFS.Enabled = (
                                    (AsyncLoadingInProgress == false) &&
                                    (AsyncSavingInProgress == false) &&
                                    (IsCreateNewMode == true || IsEditMode == true)
                                    );
        }
        #endregion
    }
}
