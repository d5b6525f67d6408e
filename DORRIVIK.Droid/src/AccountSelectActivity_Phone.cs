/*
 * Android phone screen for choosing among saved accounts, with its state and commands held in an
 * AccountSelectVL view-logic object. The base class drives setup through the overridden hooks:
 * CreateViewLogic supplies the logic, OnCreate loads the layout, OnCustomizeControls sets
 * captions, and OnCreateBindings ties widgets to logic properties and commands. The Add button
 * opens an action dialog and runs the chosen logic command. List rows are drawn by
 * RenderAccountItem, which rebinds recycled row views to the current AccountBO and marks the
 * default account in bold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Android.App;
using Android.Views;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.Graphics;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;

using DORRIVIK.Shared.VL;


using DORRIVIK.Shared;


namespace DORRIVIK.Droid
{
    /// <summary>
    /// Android UI implementation of view with name "AccountSelectView" for form factor Phone.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App",
        MainLauncher = false,
        Icon = "@drawable/applogo_icon",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("AccountSelectView", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class AccountSelectActivity_Phone : DORRIVIKActivityBase
    {
        /// <summary>
        /// Casts the base logic to its concrete type; the cast holds because CreateViewLogic
        /// returns an AccountSelectVL.
        /// </summary>
        protected DORRIVIK.Shared.VL.AccountSelectVL Logic
        {
            get { return (DORRIVIK.Shared.VL.AccountSelectVL) base.Logic; }
        }

        protected override ViewLogicBase CreateViewLogic()
        {
            return new AccountSelectVL();
        }

        /// <summary>
        /// Passes permission results to Xamarin.Essentials first, so its pending permission
        /// requests get their answer, then to the base activity.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// The lookups by resource id elsewhere in this class need this layout to be loaded.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.AccountSelect_Main);
        }

        /// <summary>
        /// Hides the Continue button when invoked.
        /// </summary>
        private void AccountSelectActivity_Click(object sender, EventArgs e)
        {
            FindViewById<Button>(Resource.Id.AccountSelectView_ContinueButton).Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Each CustomizeElement call pairs a control with a key and a default caption.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            SetupClickBinding(FindViewById<ImageView>(Resource.Id.AccountSelectView_aboutImageView), Logic.AboutCommand);

            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.AccountSelectView_ContinueButton), "AccountSelectView_Continue", "Continue", null, null, null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<ToggleButton>(Resource.Id.AccountSelectView_ConnectionModeOccasionallyToggleButton), "AccountSelectView_ConnectionModeOccasionally", "On The Go", null, null, null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<ToggleButton>(Resource.Id.AccountSelectView_ConnectionModeOfflineToggleButton), "AccountSelectView_ConnectionModeOffline", "Offline", null, null, null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AccountSelectView_ApplicationVersionCaptionTextView), "Global_Version", "Version:", null, null, null, false, false);
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar is shown or hidden as the logic's LongActionInProgress value
            // changes.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.AccountSelectView_ActionInProgressProgressBar), Logic, "LongActionInProgress");

            // The version text comes from the application object, not from the view logic.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.AccountSelectView_ApplicationVersionTextView), DORRIVIKApplication.Current, "ApplicationVersionInfo");
            // The dotted path goes through CurrentAccount, so the toggles follow whichever account
            // is selected.
            SetupToggleButtonBinding(FindViewById<ToggleButton>(Resource.Id.AccountSelectView_ConnectionModeOfflineToggleButton), Logic, "CurrentAccount.ConnectionModeOffline");
            SetupToggleButtonBinding(FindViewById<ToggleButton>(Resource.Id.AccountSelectView_ConnectionModeOccasionallyToggleButton), Logic, "CurrentAccount.ConnectionModeOccasionally");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.AccountSelectView_ContinueButton), Logic.ChooseCommand, false);

            // The handler is removed before it is added, so repeated binding setup never attaches
            // it twice and one tap never opens two dialogs.
            FindViewById<Button>(Resource.Id.AccountSelectView_AddAccount).Click -= AddButtonMain_Click;
            FindViewById<Button>(Resource.Id.AccountSelectView_AddAccount).Click += AddButtonMain_Click;
            SetupButtonBinding(FindViewById<Button>(Resource.Id.AccountSelectView_EditAccount), Logic.EditCommand, false);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.AccountSelectView_DeleteAccount), Logic.DeleteCommand, false);
            // Rows are built by RenderAccountItem, and the list selection is bound to the logic's
            // CurrentAccount.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.AccountSelectView_AccountListView), Logic.AccountList, RenderAccountItem, Logic, "CurrentAccount", false);
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.AccountSelectView_ErrorMessageTextView), Logic, "ErrorMessage");

        }

        /// <summary>
        /// Opens a two-option dialog and runs the logic command matching the picked entry; it
        /// returns early for a sender that is not a Button, a non-Ok result or no selected entry.
        /// </summary>
        private async void AddButtonMain_Click(object sender, EventArgs e)
        {
            if (!(sender is Button)) return;

            // The IDs 1 and 2 are what the switch below matches on, so they must stay in step with
            // its cases.
            var actionItemList = new List<ActionDescriptor>()
            {
                new ActionDescriptor() {ID = 1, DisplayName = DORRIVIKApplication.Current.GetStringTranslation("AccountSelectView_AddManually", "Add manually"), IconName = "AddIcon", Enabled = true, Selected = false},
                new ActionDescriptor() {ID = 2, DisplayName = DORRIVIKApplication.Current.GetStringTranslation("AccountSelectView_ScanQRCode", "Scan QR Code"), IconName = "QRCodeIcon", Enabled = true, Selected = false}
            };

            var dialog = new BrowseActionDialog_Phone(this);
            var result = await dialog.ShowDialogAsync(actionItemList);
            // Any result other than Ok ends the handler without running a command.
            if (result.Result == DialogResultEnum.Ok)
            {
                // The first entry marked Selected is taken; if none is marked, nothing runs.
                var action = result.Data.FirstOrDefault(x=>x.Selected);
                if (action == null) return;;

                switch (action.ID)
                {
                    case 1:
                        // CanExecute is checked first, so a disabled command is skipped rather
                        // than executed.
                        if (Logic.AddCommand.CanExecute(null))
                            Logic.AddCommand.Execute(null);

                        break;
                    case 2:
                        if (Logic.ScanQRCodeCommand.CanExecute(null))
                            Logic.ScanQRCodeCommand.Execute(null);

                        break;
                }
            }
        }

        /// <summary>
        /// Adapter callback that fills one row for an account, reusing convertView when the list
        /// hands one back and inflating a new row otherwise.
        /// </summary>
        private View RenderAccountItem(AccountBO item, int position, IEnumerable<AccountBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
                view = LayoutInflater.Inflate(Resource.Layout.AccountSelect_Item, null);

            TextView tv;

            tv = view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_AccountName);
            // A recycled row may still carry bindings to an earlier account, so they are removed
            // before binding to this item.
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.Name");

            tv = view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_URL);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.URL");

            tv = view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_DAC);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.DAC");

            // For a set LastTimeUsed, the setter fills the date text with the short date pattern
            // ("d") and the time text with the short time pattern ("t").
            if (item.BO.LastTimeUsed != null)
            {
                tv = view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_DateUsed);
                SetupSetterBinding(tv, item, "LastTimeUsed", (DateTimeOffset? dt, TextView t) =>
                {
                    t.Text = dt.Value.ToString("d");

                    var tvItemTime = view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_TimeUsed);
                    tvItemTime.Text = dt.Value.ToString("t");
                }, null);
            }
            else
            {
                // Both fields are cleared explicitly because a recycled row may still show the
                // previous account's date and time.
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_DateUsed).Text = string.Empty;
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_TimeUsed).Text = string.Empty;
            }

            // The default account's row is drawn in bold.
            if (item.BO.IsDefault)
            {
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_AccountName).SetTypeface(null, TypefaceStyle.Bold);
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_URL).SetTypeface(null, TypefaceStyle.Bold);
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_DAC).SetTypeface(null, TypefaceStyle.Bold);
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_DateUsed).SetTypeface(null, TypefaceStyle.Bold);
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_TimeUsed).SetTypeface(null, TypefaceStyle.Bold);
            }
            else
            {
                // Normal style is set explicitly so a row recycled from the default account does
                // not stay bold.
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_AccountName).SetTypeface(null, TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_URL).SetTypeface(null, TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_DAC).SetTypeface(null, TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_DateUsed).SetTypeface(null, TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.AccountSelect_Item_TimeUsed).SetTypeface(null, TypefaceStyle.Normal);
            }

            return view;
        }
    }
}
