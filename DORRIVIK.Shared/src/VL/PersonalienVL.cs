/*
 * Shows one resident, read from the backend by the BewohnerID parameter, and lets the user replace
 * or remove the resident's photo. All three photo commands end in SavePhoto, which resizes the
 * image twice (photo and thumbnail), encodes both as Base64 and writes a BinaryDataBO keyed by the
 * resident's GlobalID, with IsActive false for a removal. Local change notifications keep the
 * shown resident current: a changed BewohnerBO with the same GlobalID is merged in place, and
 * binary data with that GlobalID re-raises the Bewohner change. Editing needs a loaded resident,
 * no running load or long action, update rights, no emergency mode and an account API level of at
 * least V9.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Personal data of a resident (read only) with the resident's photo, which can be taken,
    /// chosen from the device or removed.
    /// </summary>
    public class PersonalienVL : EDKMViewLogicBase
    {
        private BewohnerBO _bewohner;
        private int _bewohnerid;

        protected override string ViewID => "PERSONALIEN";

        /// <summary>
        /// Hands the parsed resident ID to the base class.
        /// </summary>
        protected override int? BewohnerID => _bewohnerid;

        protected override EnumDokumentKategorie? ExtDokumenteKategorie => EnumDokumentKategorie.Bewohner;

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // The default "0" makes sure Parameters["BewohnerID"] exists even when the caller
            // passes no ID.
            Parameters.Add("BewohnerID", "0");
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // A missing or non-numeric value leaves _bewohnerid at 0, since TryParse sets its out
            // value to 0 on failure.
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            await LoadBewohner();
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            await LoadBewohner();
        }

        private async Task LoadBewohner()
        {
            var res = await Application.CoreBackend.GetBewohner(Application.CurrentAccount, _bewohnerid);
            // An error clears Bewohner; through the setter this also disables photo editing.
            Bewohner = res == null || res.HasError ? null : res.Payload;
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            // Merging into the shown object keeps existing bindings to Bewohner instead of
            // swapping the instance.
            if (BO is BewohnerBO changed && Bewohner != null && changed.GlobalID == Bewohner.GlobalID)
                Bewohner.BO.Merge(changed.BO);
            // A new photo of the resident: the image is bound to the resident.
            if (BO is BinaryDataBO bindata && Bewohner != null && bindata.GlobalID == Bewohner.GlobalID)
                OnPropertyChanged(nameof(Bewohner));
        }

        #region Commands and feature states
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("CapturePhotoCommand", OnCapturePhotoCommand));
            Commands.Add(new PageCommand("BrowsePhotoCommand", OnBrowsePhotoCommand));
            Commands.Add(new PageCommand("DeletePhotoCommand", OnDeletePhotoCommand));
        }

        public PageCommand CapturePhotoCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "CapturePhotoCommand");
        public PageCommand BrowsePhotoCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowsePhotoCommand");
        public PageCommand DeletePhotoCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "DeletePhotoCommand");

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            FeatureStates.Add(new FeatureState("PhotoEditableFS"));
        }

        public FeatureState PhotoEditableFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "PhotoEditableFS");

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = false;
            // Photos reach the server from API level 9 on (CoreBackend.WriteBinaryData).
            bool editable = Bewohner != null && !AsyncLoadingInProgress && !LongActionInProgress
                && Application.CurrentUser.GetAccessRight(ViewID).Update && !Application.EmergencyMode
                && Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V9;
            PhotoEditableFS.Visible = editable;
            CapturePhotoCommand.Enabled = editable;
            BrowsePhotoCommand.Enabled = editable;
            DeletePhotoCommand.Enabled = editable;
        }
        #endregion

        public BewohnerBO Bewohner
        {
            get { return _bewohner; }
            protected set
            {
                // Assigning the same reference raises nothing and skips the EnableDisable call.
                if (value == _bewohner) return;
                _bewohner = value;
                OnPropertyChanged();
                // Editability depends on Bewohner, so commands and PhotoEditableFS are recomputed
                // on every change.
                EnableDisable();
            }
        }

        private async void OnCapturePhotoCommand()
        {
            var photo = await CapturePhotoAsync();
            // A null result (no photo taken) saves nothing, so the current photo stays.
            if (photo != null)
                await SavePhoto(photo);
        }

        private async void OnBrowsePhotoCommand()
        {
            // Only these extensions are offered; a cancelled pick returns null and nothing is
            // saved.
            var picked = await PickFileAsync(FileTypeEnum.Image, new string[] { ".jpg", ".jpeg", ".png", ".bmp" });
            if (picked != null)
                await SavePhoto(picked.Filecontent);
        }

        private async void OnDeletePhotoCommand()
        {
            // Only Yes continues; No or dismissing the box keeps the photo.
            if (await ShowMessageBoxAsync(Application.GetStringTranslation("Global_ReallyDelete", "Really delete?"), string.Empty, MessageButton.YesNo) != MessageResult.Yes)
                return;
            // A null stream tells SavePhoto to store an inactive, empty entry, which removes the
            // photo.
            await SavePhoto(null);
        }

        /// <summary>
        /// Stores the photo (null removes it) as the resident's binary data, resized like the wound
        /// photos with a thumbnail beside it, and queues the upload.
        /// </summary>
        private async Task SavePhoto(Stream photo)
        {
            // Both stay null when the photo is removed, so no image data is written.
            string content = null;
            string thumbcontent = null;
            await LongActionAsync(async () =>
            {
                if (photo != null)
                {
                    try
                    {
                        var helpers = Application.PlatformDependentHelpers;
                        // The full-size pass reads the stream first; the thumbnail pass below
                        // reads it again.
                        content = await ToBase64(await helpers.FixImageRotationAndResize(photo, helpers.GetWundPhotoMPX(), true));
                        // Rewinds the stream so the thumbnail pass reads the image from its start.
                        if (photo.CanSeek) photo.Position = 0;
                        thumbcontent = await ToBase64(await helpers.FixImageRotationAndResize(photo, helpers.GetWundThumbMPX(), true));
                    }
                    finally
                    {
                        // SavePhoto owns the stream and disposes it even when resizing throws.
                        photo.Dispose();
                    }
                }

                // Every save writes a fresh binary data record bound to the resident through its
                // GlobalID.
                var bindata = (await Application.CoreBackend.CreateBinaryData(Application.CurrentAccount, Application.CurrentMandant)).Payload;
                bindata.BO.GlobalID = Bewohner.GlobalID;
                bindata.BO.DataType = EnumBinaryDataType.BewohnerPhoto;
                // IsActive is false exactly when the photo is being removed.
                bindata.BO.IsActive = photo != null;
                var res = await Application.CoreBackend.WriteBinaryData(Application.CurrentAccount, Application.CurrentMandant, bindata, content, thumbcontent, null);
                // A null result is reported as GeneralError, so the user always sees a message
                // when the write fails.
                if (res == null || res.HasError)
                    await ShowMessageBoxAsync(Application.ResolveErrorMessage(res?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                // Raised after success and failure alike, so the view re-reads the resident's
                // photo either way.
                OnPropertyChanged(nameof(Bewohner));
            });
        }

        /// <summary>
        /// Reads the whole stream into memory and encodes it; for example 3 bytes become 4 Base64
        /// characters.
        /// </summary>
        private static async Task<string> ToBase64(Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                await stream.CopyToAsync(buffer);
                return Convert.ToBase64String(buffer.ToArray());
            }
        }
    }
}
