/*
 * Android screen that shows the logged-in user's profile and forwards edits and commands to a
 * UserProfileVL view logic. CreateViewLogic supplies that logic, and the Logic property casts the
 * base instance back to it. After the layout is set, the customize step replaces label and button
 * texts with translated strings. The binding step then wires text views, edit fields, switches,
 * spinners and buttons to Logic's properties and commands. The spinners draw their rows through
 * the three render methods, each filling a single text view.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Xamarin.Essentials;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

using AndroidX.Fragment.App;
using DORRIVIK.Droid.PlatformHelpers;
using DORRIVIK.Localizations;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// AdjustPan moves the window so a focused field stays visible when the keyboard opens, instead
    /// of resizing the layout; StateUnchanged leaves the keyboard's visibility as it was.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("UserProfileView", DeviceFormEnum.All, DevicePlatformEnum.Android)]
    public class UserProfileActivity : EDKMActivityBase
    {

        /// <summary>
        /// The logic returned here is what the Logic property casts back, so the two have to stay
        /// the same type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new UserProfileVL();
        }

        /// <summary>
        /// Typed view of the base logic; the cast throws InvalidCastException if CreateViewLogic
        /// returns anything other than a UserProfileVL.
        /// </summary>
        protected UserProfileVL Logic => (UserProfileVL)base.Logic;


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Every view ID looked up in the customize and binding methods belongs to this layout.
            SetContentView(Resource.Layout.UserProfileActivity);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Each call passes a translation key and the default text for the label.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_DefaultHausLabel), "UserProfileView_DefaultHaus", "Default Haus:");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_DefaultStationLabel), "UserProfileView_DefaultStation", "Default Station:");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_DefaultPlanungsTypLabel), "UserProfileView_DefaultPlanungstyp", "Default Planungstyp:");


            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_AutoLockLabel), "UserProfileView_Autolock", "Autolock:");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_AutoLockHintLabel), "UserProfileView_AutolockHint", "(Automatically locks when leaving application)");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_AutoModeLabel), "UserProfileView_Automode", "Automode:");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_AutoModeHintLabel), "UserProfileView_AutomodeHint", "(Automatically switch between Offline to OTG modes depending on network availability)");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_PINLabel), "UserProfileView_PIN", "PIN:");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_PINVerifyLabel), "UserProfileView_PINVerify", "PIN Verify:");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.UserProfileActivity_AddPhotoButton), "UserProfileView_AssignPhoto", "Assign photo");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.UserProfileActivity_RemovePhotoButton), "UserProfileView_RemovePhoto", "Remove photo");

            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.UserProfileActivity_SaveButton), "Global_Save", "Save");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UserProfileActivity_VersionLabel), "Global_Version", "Version:");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.UserProfileActivity_Caption),
                Logic, "CurrentCaption");

            // The header shortname comes from the application's current user, while the profile
            // fields below come from Logic.CurrentUser.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.UserProfileActivity_DateTimePanel_LoggedInUserKurzel),
                EDKMApplication.Current.CurrentUser.BO, "Kuerzel");

            // Both panels bind the same CurrentDateTime value; "t" and "d" are the .NET short time
            // and short date format strings passed to the converter.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.UserProfileActivity_DateTimePanel_Uhrzeit),
                EDKMApplication.Current, "CurrentDateTime", new FormatConverter(), "t");

            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.UserProfileActivity_DateTimePanel_Datum),
                EDKMApplication.Current, "CurrentDateTime", new FormatConverter(), "d");

            // Buttons bound to commands rather than click handlers; cancel goes back through the
            // logic and the lock button triggers its lock command.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.UserProfileActivity_CancelButton),
                Logic.GoBackCommand);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.UserProfileActivity_DateTimePanel_LockButton),
                Logic.LockCommand);

            // Dotted paths bind through Logic.CurrentUser.BO, so these fields show the user object
            // that the logic holds.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.UserProfileActivity_Kuerzel),
                Logic, "CurrentUser.BO.Kuerzel");

            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.UserProfileActivity_Nachname),
                Logic, "CurrentUser.BO.Name");

            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.UserProfileActivity_Vorname),
                Logic, "CurrentUser.BO.Vorname");

            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.UserProfileActivity_ErrorMsg),
                Logic, "ErrorMessage");


            SetupButtonBinding(FindViewById<Button>(Resource.Id.UserProfileActivity_SaveButton),
                Logic.SaveCommand);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.UserProfileActivity_AddPhotoButton),
                Logic.AssignPhotoCommand);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.UserProfileActivity_RemovePhotoButton),
                Logic.ClearPhotoCommand);

            // Each spinner gets its item list, a row renderer and the Logic property that holds
            // the selected item.
            SetupSpinnerBinding(FindViewById<Spinner>(Resource.Id.UserProfileActivity_HausSpinner),
                Logic.HausList, RenderHausItem,
                Logic, "CurrentHaus");

            // The station spinner is fed from FilteredStationList, not from a full station list.
            SetupSpinnerBinding(FindViewById<Spinner>(Resource.Id.UserProfileActivity_StationSpinner),
                Logic.FilteredStationList, RenderStationItem,
                Logic, "CurrentStation");

            SetupSpinnerBinding(FindViewById<Spinner>(Resource.Id.UserProfileActivity_PlanungsTypSpinner),
                Logic.PlanungTypList, RenderPPItem,
                Logic, "CurrentPT");

            // The PIN is bound directly to the user object's PIN, while the verify entry goes to a
            // separate PinVerify property on the logic.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.UserProfileActivity_PinEntryText),
                Logic, "CurrentUser.BO.PIN");

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.UserProfileActivity_PinVerifyEntryText),
                Logic, "PinVerify");

            // The switches bind straight to the AutoLock and AutoMode flags on the user object.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.UserProfileActivity_AutoLockToggleButton),
                Logic, "CurrentUser.BO.AutoLock");

            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.UserProfileActivity_AutoModeToggleButton),
                Logic, "CurrentUser.BO.AutoMode");

            SetupStatusBarBinding();

            // The progress bar's visibility follows LongActionInProgress on the logic.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.UserProfileActivity_LongActionPanel),
                Logic, "LongActionInProgress");
        }

        /// <summary>
        /// Reuses the recycled row the spinner passes in and inflates the text-only layout only
        /// when there is none; a null item gets empty text so a reused row does not keep its
        /// previous label.
        /// </summary>
        private View RenderHausItem(HausBO item, int position, IEnumerable<HausBO> items, View convertView, ViewGroup parent)
        {
            var actualConvertView = convertView;

            if(actualConvertView == null)
            {
                // Inflated with no parent, so the row is not attached to any view group here.
                actualConvertView = LayoutInflater.Inflate(Resource.Layout.SpinnerItemTextOnly, null);
            }

            if(item != null)
            {
                actualConvertView.FindViewById<TextView>(Resource.Id.Item).Text = item.BO.Name;
            }
            else
            {
                actualConvertView.FindViewById<TextView>(Resource.Id.Item).Text = string.Empty;
            }

            return actualConvertView;
        }

        /// <summary>
        /// Same reuse and null handling as the house renderer, showing the station's name.
        /// </summary>
        private View RenderStationItem(StationBO item, int position, IEnumerable<StationBO> items, View convertView, ViewGroup parent)
        {
            var actualConvertView = convertView;

            if (actualConvertView == null)
            {
                actualConvertView = LayoutInflater.Inflate(Resource.Layout.SpinnerItemTextOnly, null);
            }

            if (item != null)
            {
                actualConvertView.FindViewById<TextView>(Resource.Id.Item).Text = item.BO.Name;
            }
            else
            {
                actualConvertView.FindViewById<TextView>(Resource.Id.Item).Text = string.Empty;
            }

            return actualConvertView;
        }

        /// <summary>
        /// Same reuse and null handling as the other renderers, but shows the look-up item's
        /// Bezeichnung rather than a Name.
        /// </summary>
        private View RenderPPItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
        {
            var actualConvertView = convertView;

            if (actualConvertView == null)
            {
                actualConvertView = LayoutInflater.Inflate(Resource.Layout.SpinnerItemTextOnly, null);
            }

            if (item != null)
            {
                actualConvertView.FindViewById<TextView>(Resource.Id.Item).Text = item.BO.Bezeichnung;
            }
            else
            {
                actualConvertView.FindViewById<TextView>(Resource.Id.Item).Text = string.Empty;
            }

            return actualConvertView;
        }
    }
}
