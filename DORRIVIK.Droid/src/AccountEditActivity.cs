/*
 * Builds the Android screen for creating or editing an account, backed by an AccountEditVL
 * view-logic object that holds the state and commands. After the base creation step, OnCreate sets
 * the account_edit layout. OnCustomizeControls gives each label and button a key and a default
 * text, and OnCreateBindings connects views to the logic's properties and commands. The
 * found-databases grid draws each DAC row through RenderDACItem, which reuses row views passed in
 * by the grid. The same Save, Create, Extract DB and Delete local DB buttons are bound both for
 * text and for visibility driven by the logic's CreateMode property.
 */
namespace DORRIVIK.Droid
{
    using System;
    using System.Linq;

    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;

    using AndroidX.Fragment.App;

    using Android.Views;
    using Android.Widget;

    using Zendanix.Belmerel.Shared;

    using DORRIVIK.Shared;
    using DORRIVIK.Shared.VL;
    using DORRIVIK.Droid.PlatformHelpers;

    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged, ScreenOrientation = ScreenOrientation.SensorLandscape)]
    [ViewRegistration("AccountEditView", DeviceFormEnum.All, DevicePlatformEnum.All)]
    public class AccountEditActivity : DORRIVIKActivityBase
    {
        /// <summary>
        /// Supplies the AccountEditVL that the Logic property below casts back to, so the two must
        /// keep the same type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new AccountEditVL();
        }

        protected AccountEditVL Logic
        {
            // The cast assumes base.Logic holds the object made by CreateViewLogic; any other type
            // would throw InvalidCastException on first use.
            get { return (AccountEditVL)base.Logic; }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Xamarin.Essentials must be handed every permission result so its pending permission
            // requests can complete; the base handler still runs afterwards.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Every FindViewById in this class searches the view tree set here, so lookups only
            // find controls once account_edit has been set after base.OnCreate.
            this.SetContentView(Resource.Layout.account_edit);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Tapping the logo image runs the logic's AboutCommand through a click binding rather
            // than a button binding, because the logo is an ImageView.
            SetupClickBinding(this.FindViewById<ImageView>(Resource.Id.EncompassLogo), this.Logic.AboutCommand);

            var tvinformation = this.FindViewById<TextView>(Resource.Id.AccountEditView_Note);
            UICustMgr.CustomizeElement(this, tvinformation, "AccountEditView_Note", "Enter name of account address of the webserver and choose database to use:", null, null, null);

            var tvAccountName = this.FindViewById<TextView>(Resource.Id.AccountEditView_AccountName);
            UICustMgr.CustomizeElement(this, tvAccountName, "AccountEditView_AccountName", "Account name:", null, null, null);

            var tvURL = this.FindViewById<TextView>(Resource.Id.AccountEditView_URL);
            UICustMgr.CustomizeElement(this, tvURL, "AccountEditView_AccountURL", "URL:", null, null, null);

            var tvConnectionMode = this.FindViewById<TextView>(Resource.Id.AccountEditView_ConnectionMode);
            UICustMgr.CustomizeElement(this, tvConnectionMode, "AccountEditView_ConnectionMode", "Connection mode:", null, null, null);

            var tvDatabase = this.FindViewById<TextView>(Resource.Id.AccountEditView_Db);
            // The key for the database label is "AccountEditView_AccountDAC", not the view id's
            // "Db" name, and the Fixed label uses a "SettingsPopupView_" key, so a search by id
            // alone will not find these keys.
            UICustMgr.CustomizeElement(this, tvDatabase, "AccountEditView_AccountDAC", "Database:", null, null, null);

            var tvFoundDatabases = this.FindViewById<TextView>(Resource.Id.AccountEditView_FoundDatabases);
            UICustMgr.CustomizeElement(this, tvFoundDatabases, "AccountEditView_FoundDatabases", "Found databases:", null, null, null);

            var tvFixedConnectionMode = this.FindViewById<TextView>(Resource.Id.AccountEditView_FixedConnectionMode);
            UICustMgr.CustomizeElement(this, tvFixedConnectionMode, "SettingsPopupView_FixedConnectionMode", "Fixed:", null, null, null);

            var tvDefault = this.FindViewById<TextView>(Resource.Id.AccountEditView_Default);
            UICustMgr.CustomizeElement(this, tvDefault, "AccountEditView_Default", "Default:", null, null, null);

            var btnCreate = this.FindViewById<Button>(Resource.Id.AccountEditView_Create_button);
            UICustMgr.CustomizeElement(this, btnCreate, "AccountEditView_Create", "Create", null, null, null);

            var btnSave = this.FindViewById<Button>(Resource.Id.AccountEditView_Save_button);
            UICustMgr.CustomizeElement(this, btnSave, "AccountEditView_Save", "Save", null, null, null);

            var btnExtractDB = this.FindViewById<Button>(Resource.Id.AccountEditView_ExtractDB_button);
            UICustMgr.CustomizeElement(this, btnExtractDB, "AccountEditView_ExtractDB", "Extract DB", null, null, null);

            var btnDeleteDB = this.FindViewById<Button>(Resource.Id.AccountEditView_DeleteDB_button);
            UICustMgr.CustomizeElement(this, btnDeleteDB, "AccountEditView_DeleteDB", "Delete local DB", null, null, null);

            var btnSearch = this.FindViewById<Button>(Resource.Id.AccountEditView_Search);
            UICustMgr.CustomizeElement(this, btnSearch, "AccountEditView_Search", "Search for databases", null, null, null);

            var tvIgnoreSslErr = this.FindViewById<TextView>(Resource.Id.AccountEditView_IgnoreSSLErrors);
            UICustMgr.CustomizeElement(this, tvIgnoreSslErr, "AccountEditView_IgnoreSSLErrors", "Ignore SSL errors:", null, null, null);

            ToggleButton tbBtnConnectionModeOccasionally = this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOccasionally);
            UICustMgr.CustomizeElement(this, tbBtnConnectionModeOccasionally, "AccountEditView_ConnectionModeOccasionally", "On The Go", null, null, null);

            ToggleButton tbBtnConnectionModeOffline = this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOffline);
            UICustMgr.CustomizeElement(this, tbBtnConnectionModeOffline, "AccountEditView_ConnectionModeOffline", "Offline", null, null, null);

            var tvVersion = this.FindViewById<TextView>(Resource.Id.Global_Version);
            // Unlike the calls above, this one passes only the key and default text, without the
            // three trailing null arguments.
            UICustMgr.CustomizeElement(this, tvVersion, "Global_Version", "Version:");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows the logic's LongActionInProgress property.
            this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.longActionProgressBar), this.Logic, "LongActionInProgress");
            // The version text binds to the application object, not to this screen's logic, so it
            // shows the same ApplicationVersionInfo on every screen that binds it.
            this.SetupTextViewBinding(this.FindViewById<TextView>(Resource.Id.Global_Version_value), DORRIVIKApplication.Current, "ApplicationVersionInfo");
            // Offline and On The Go are two separate toggle buttons, each bound to its own boolean
            // on the logic.
            this.SetupToggleButtonBinding(this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOffline), this.Logic, "ConnectionModeOffline");
            this.SetupToggleButtonBinding(this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOccasionally), this.Logic, "ConnectionModeOccasionally");


            var backButton = this.FindViewById<Button>(Resource.Id.BackButton);
            this.SetupButtonBinding(backButton, this.Logic.GoBackCommand);
            var saveButton = this.FindViewById<Button>(Resource.Id.AccountEditView_Save_button);
            this.SetupButtonBinding(saveButton, this.Logic.SaveCommand);
            Button createButton = this.FindViewById<Button>(Resource.Id.AccountEditView_Create_button);
            this.SetupButtonBinding(createButton, this.Logic.CreateCommand);
            Button searchButton = this.FindViewById<Button>(Resource.Id.AccountEditView_Search);
            this.SetupButtonBinding(searchButton, this.Logic.DACSearchCommand);
            Button deleteDBButton = this.FindViewById<Button>(Resource.Id.AccountEditView_DeleteDB_button);
            this.SetupButtonBinding(deleteDBButton, this.Logic.DeleteDBCommand);
            Button scanQRCodeCommand = this.FindViewById<Button>(Resource.Id.AccountEditView_ScanQR);
            this.SetupButtonBinding(scanQRCodeCommand, this.Logic.ScanQRCodeCommand);
            // The variable name says command, but it holds the Extract DB button, which is bound
            // to ExtractDataCommand.
            Button ExtractDataCommand = this.FindViewById<Button>(Resource.Id.AccountEditView_ExtractDB_button);
            this.SetupButtonBinding(ExtractDataCommand, this.Logic.ExtractDataCommand);

            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.AccountEditView_AccountName_Edit), this.Logic, "AccountName");
            this.SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.AccountEditView_FixedConnectionMode), this.Logic, "FixedConnectionMode");
            // The Ignore SSL errors switch writes to the logic's IgnoreSSLError property.
            this.SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.AccountEditView_IgnoreSSLErrors), this.Logic, "IgnoreSSLError");
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.AccountEditView_URL_Edit), this.Logic, "AccountURL");
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.AccountEditView_Db_Edit), this.Logic, "AccountDAC");
            this.SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.AccountEditView_Default), this.Logic, "DefaultAccount");
            this.SetupTextViewBinding(this.FindViewById<TextView>(Resource.Id.AccountEditView_ErrorMessage), this.Logic, "ErrorMessage");
            // The grid lists the logic's FoundDACs collection, draws each row with RenderDACItem,
            // and links the chosen row to the logic's FoundDAC property.
            this.SetupGridViewBinding(this.FindViewById<GridView>(Resource.Id.AccountEditView_FoundDatabases_GridView), this.Logic.FoundDACs, this.RenderDACItem, this.Logic, "FoundDAC");
            // Save, Delete local DB and Extract DB pass true as an extra flag to their CreateMode
            // visibility bindings, while Create does not, so Create is the only one of the four
            // bound to CreateMode the other way round.
            this.SetupViewVisibilityBinding(this.FindViewById<Button>(Resource.Id.AccountEditView_Save_button), this.Logic, "CreateMode", true);
            this.SetupViewVisibilityBinding(this.FindViewById<Button>(Resource.Id.AccountEditView_Create_button), this.Logic, "CreateMode");
            this.SetupViewVisibilityBinding(this.FindViewById<Button>(Resource.Id.AccountEditView_DeleteDB_button), this.Logic, "CreateMode", true);
            this.SetupViewVisibilityBinding(this.FindViewById<Button>(Resource.Id.AccountEditView_ExtractDB_button), this.Logic, "CreateMode", true);
        }

        /// <summary>
        /// Grid row renderer: convertView is a row view the grid may hand back for reuse, so every
        /// visible field must be assigned on each call.
        /// </summary>
        private View RenderDACItem(DAC item, int position, System.Collections.Generic.IEnumerable<DAC> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                // A new row is inflated only when there is no view to reuse; the null parent means
                // the row is not attached here, and the grid adds it itself.
                view = this.LayoutInflater.Inflate(Resource.Layout.account_edit_found_database, null);
            }

            view.FindViewById<TextView>(Resource.Id.AccountEditView_FoundDatabases_Db).Text = item.Name;
            // The tag text is assigned in both cases because a reused row keeps its old text; for
            // example, a row that last showed a licensed DAC and now shows an unlicensed one is
            // cleared to an empty string instead of still reading "(licensed)".
            view.FindViewById<TextView>(Resource.Id.AccountEditView_FoundDatabases_Tag).Text = item.IsMobileLicensed ? ((BelmerelApplicationBase)DORRIVIKApplication.Current).GetStringTranslation("AccountEditActivity_Licensed", "(licensed)") : string.Empty;  // Shows this only if licens exist

            return view;
        }
    }
}
