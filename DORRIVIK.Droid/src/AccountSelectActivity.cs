/*
 * Shows the saved accounts on Android as a grid and lets the user choose, add, edit, delete or
 * scan in an account through an AccountSelectVL view-logic object. After the base creation step,
 * OnCreate sets the account_select layout. OnCustomizeControls then labels the controls, and
 * OnCreateBindings ties views to the logic's commands and properties. Each command has both a menu
 * button and a floating button, and the logic's MenuExpandedFS.Visible decides which of the two
 * containers shows. RenderAccountItem draws each AccountBO row, rebinding reused row views to the
 * current item and resetting their dates and typeface.
 */
namespace DORRIVIK.Droid
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;

    using Android.Widget;
    using Android.Views;

    using Zendanix.Belmerel.Shared;
    
    using DORRIVIK.Shared;
    using DORRIVIK.Shared.VL;
    using DORRIVIK.Droid.PlatformHelpers;

    using System.Linq;
    using System;

    using AndroidX.Fragment.App;

    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("AccountSelectView", DeviceFormEnum.All, DevicePlatformEnum.All)]
    public class AccountSelectActivity : DORRIVIKActivityBase
    {
        protected override ViewLogicBase CreateViewLogic()
        {
            // The Logic property casts back to AccountSelectVL, so this return type and that cast
            // must stay in step.
            return new AccountSelectVL();
        }

        protected AccountSelectVL Logic
        {
            // The cast throws InvalidCastException if base.Logic holds anything other than an
            // AccountSelectVL.
            get { return (AccountSelectVL)base.Logic; }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Xamarin.Essentials needs each permission result forwarded so its own permission
            // requests can finish, and the base handler then sees the same result.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // All later FindViewById lookups in this class search the account_select tree set
            // here.
            this.SetContentView(Resource.Layout.account_select);
        }

        private void AccountSelectActivity_Click(object sender, EventArgs e)
        {
            var b = this.FindViewById<Button>(Resource.Id.AccountSelectView_Choose);
            // Gone, unlike Invisible, also removes the Choose button from layout so it takes no
            // space.
            b.Visibility = ViewStates.Gone;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            SetupClickBinding(this.FindViewById<ImageView>(Resource.Id.EncompassLogo), this.Logic.AboutCommand);

            var btnChoose = this.FindViewById<Button>(Resource.Id.AccountSelectView_Choose);
            UICustMgr.CustomizeElement(this, btnChoose, "AccountSelectView_Continue", "Continue", null, null, null);

            // These toggles are looked up by AccountEditView ids, so the account_select layout
            // must contain views with those ids.
            var tbBtnConnectionModeOccasionally = this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOccasionally);
            UICustMgr.CustomizeElement(this, tbBtnConnectionModeOccasionally, "AccountSelectView_ConnectionModeOccasionally", "On The Go", null, null, null);

            var tbBtnConnectionModeOffline = this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOffline);
            UICustMgr.CustomizeElement(this, tbBtnConnectionModeOffline, "AccountSelectView_ConnectionModeOffline", "Offline", null, null, null);

            var btnAdd = this.FindViewById<Button>(Resource.Id.AccountSelectView_Add);
            UICustMgr.CustomizeElement(this, btnAdd, "AccountSelectView_Add", "Add account", null, null, null);

            var btnEdit = this.FindViewById<Button>(Resource.Id.AccountSelectView_Edit);
            UICustMgr.CustomizeElement(this, btnEdit, "AccountSelectView_Edit", "Edit account", null, null, null);

            var btnDelete = this.FindViewById<Button>(Resource.Id.AccountSelectView_Delete);
            UICustMgr.CustomizeElement(this, btnDelete, "AccountSelectView_Delete", "Delete account", null, null, null);

            var btnScanQRCode = this.FindViewById<Button>(Resource.Id.AccountSelectView_ScanQRCode);
            UICustMgr.CustomizeElement(this, btnScanQRCode, "AccountSelectView_ScanQRCode", "Scan QR Code", null, null, null);

            var tvVersion = this.FindViewById<TextView>(Resource.Id.Global_Version);
            UICustMgr.CustomizeElement(this, tvVersion, "Global_Version", "Version:");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.longActionProgressBar), this.Logic, "LongActionInProgress");
            this.SetupTextViewBinding(this.FindViewById<TextView>(Resource.Id.Global_Version_value), DORRIVIKApplication.Current, "ApplicationVersionInfo");
            // The toggles bind to a nested path through CurrentAccount, so they show and change
            // the connection mode of whichever account is currently selected in the grid.
            this.SetupToggleButtonBinding(this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOffline), this.Logic, "CurrentAccount.ConnectionModeOffline");
            this.SetupToggleButtonBinding(this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOccasionally), this.Logic, "CurrentAccount.ConnectionModeOccasionally");

            // The menu button runs ToggleMenuCommand, which works through the logic's
            // MenuExpandedFS object used by the two container visibility bindings at the end.
            var menuButton = this.FindViewById<Button>(Resource.Id.MenuButton);
            this.SetupButtonBinding(menuButton, this.Logic.ToggleMenuCommand);
            var chooseButton = this.FindViewById<Button>(Resource.Id.AccountSelectView_Choose);
            this.SetupButtonBinding(chooseButton, this.Logic.ChooseCommand);
            var addButton = this.FindViewById<Button>(Resource.Id.AccountSelectView_Add);
            this.SetupButtonBinding(addButton, this.Logic.AddCommand);
            // Add, Edit, Delete and Scan each bind two buttons, one in the button menu and one in
            // the floating menu, to the same command, so either button has the same effect.
            var addFab = this.FindViewById<Button>(Resource.Id.droidEditView_Add);
            this.SetupButtonBinding(addFab, this.Logic.AddCommand);
            var editButton = this.FindViewById<Button>(Resource.Id.AccountSelectView_Edit);
            this.SetupButtonBinding(editButton, this.Logic.EditCommand);
            var editFab = this.FindViewById<Button>(Resource.Id.droidEditView_Edit);
            this.SetupButtonBinding(editFab, this.Logic.EditCommand);
            var deleteButton = this.FindViewById<Button>(Resource.Id.AccountSelectView_Delete);
            this.SetupButtonBinding(deleteButton, this.Logic.DeleteCommand);
            var deleteFab = this.FindViewById<Button>(Resource.Id.droidEditView_Delete);
            this.SetupButtonBinding(deleteFab, this.Logic.DeleteCommand);
            var scanButton = this.FindViewById<Button>(Resource.Id.AccountSelectView_ScanQRCode);
            var scanFab = this.FindViewById<Button>(Resource.Id.droidEditView_ScanQRCode);
            this.SetupButtonBinding(scanButton, this.Logic.ScanQRCodeCommand);
            this.SetupButtonBinding(scanFab, this.Logic.ScanQRCodeCommand);

            // The grid draws AccountList with RenderAccountItem and links the selected row to the
            // logic's CurrentAccount, which the toggle paths above read through.
            this.SetupGridViewBinding(this.FindViewById<GridView>(Resource.Id.AccountSelectView_GridView), this.Logic.AccountList, this.RenderAccountItem, this.Logic, "CurrentAccount");
            this.SetupTextViewBinding(this.FindViewById<TextView>(Resource.Id.AccountSelectView_ErrorMessage), this.Logic, "ErrorMessage");

            this.SetupViewVisibilityBinding(this.FindViewById<RelativeLayout>(Resource.Id.menuContainerButtons), this.Logic.MenuExpandedFS, "Visible");
            // The floating container passes true where the button container does not, so the two
            // containers are bound to the same Visible flag in opposite ways.
            this.SetupViewVisibilityBinding(this.FindViewById<RelativeLayout>(Resource.Id.menuContainerFloating), this.Logic.MenuExpandedFS, "Visible", true);
        }

        /// <summary>
        /// Grid row renderer: a non-null convertView is a reused row that may still carry bindings,
        /// dates and typefaces from an earlier account.
        /// </summary>
        private View RenderAccountItem(AccountBO item, int position, System.Collections.Generic.IEnumerable<AccountBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = this.LayoutInflater.Inflate(Resource.Layout.account_select_account, null);
            }

            TextView tbx = view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_Name);
            // Bindings on the reused text view are removed before binding it to this item, so a
            // row reused for another account does not stay linked to the previous one.
            this.RemoveBindings(tbx);
            this.SetupTextViewBinding(tbx, item, "BO.Name");
            tbx = view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_Url);
            this.RemoveBindings(tbx);
            this.SetupTextViewBinding(tbx, item, "BO.URL");
            tbx = view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_Db);
            this.RemoveBindings(tbx);
            this.SetupTextViewBinding(tbx, item, "BO.DAC");

            // The check reads item.BO.LastTimeUsed, while the binding below is on the item's own
            // LastTimeUsed path.
            if (item.BO.LastTimeUsed.HasValue)
            {
                tbx = view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_LastTimeUsedDate);
                // The setter writes the short date pattern "d" into the date view and, through the
                // captured row view, the short time pattern "t" into the time view, both in the
                // current culture.
                this.SetupSetterBinding<DateTimeOffset?, TextView>(tbx, item, "LastTimeUsed", (d, tv) =>
                {
                    tv.Text = d.Value.ToString("d");
                    view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_LastTimeUsedTime).Text = d.Value.ToString("t");
                });
            }
            else
            {
                // Both date and time are cleared when there is no last-use value, so a reused row
                // never shows another account's dates.
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_LastTimeUsedDate).Text = string.Empty;
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_LastTimeUsedTime).Text = string.Empty;
            }

            // Highlight line for default account
            if (item.BO.IsDefault)
            {
                // SetTypeface with a null typeface keeps the default font and applies only the
                // style.
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_Name).SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_Url).SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_Db).SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_LastTimeUsedDate).SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_LastTimeUsedTime).SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
            }
            else
            {
                // Normal is set on every field in this branch because a reused row that was last
                // drawn for the default account would otherwise stay bold.
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_Name).SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_Url).SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_Db).SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_LastTimeUsedDate).SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.AccountSelectView_Account_LastTimeUsedTime).SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
            }

            return view;
        }
    }
}
