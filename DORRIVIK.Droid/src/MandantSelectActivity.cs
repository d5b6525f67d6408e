/*
 * The login screen binds its controls to a MandantSelectVL created in CreateViewLogic. These are
 * spinners for mandant, user and planning type, the password box, two connection-mode toggles, and
 * command buttons for login, account choice, refresh and cancel. Labels are localized in
 * OnCustomizeControls, values and commands are wired in OnCreateBindings, and decisions stay in
 * the view logic. The one request the activity serves itself is BrowseUserArgs. For it, the
 * activity opens a user browse dialog for phone or other devices and hands the chosen user back on
 * the request.
 */
namespace DORRIVIK.Droid
{
    using Android.App;
    using Android.OS;

    using Android.Widget;
    using Android.Views;

    using Zendanix.Belmerel.Shared;

    using DORRIVIK.Shared;
    using DORRIVIK.Shared.VL;

    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// The login: mandant, user, planning type and password; MandantSelectVL holds the logic.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("MandantSelectView", DeviceFormEnum.All, DevicePlatformEnum.All)]
    public class MandantSelectActivity : DORRIVIKActivityBase
    {
        /// <summary>
        /// Supplies the view logic; the Logic property below relies on it returning a
        /// MandantSelectVL.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new MandantSelectVL();
        }

        /// <summary>
        /// Typed view of base.Logic; the cast holds because CreateViewLogic returns a
        /// MandantSelectVL.
        /// </summary>
        protected MandantSelectVL Logic
        {
            get { return (MandantSelectVL)base.Logic; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Loads the login layout; the FindViewById calls in the later hooks look up its IDs.
            this.SetContentView(Resource.Layout.MandantSelectLayout);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.MandantListLabel), "MandantSelectView_Mandant", "Mandant:");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.UserListLabel), "MandantSelectView_User", "User:");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.PlanungTypListLabel), "MandantSelectView_PlanungTyp", "Planning type:");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.PasswordLabel), "MandantSelectView_Password", "Password:");
            UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.UserSearchButton), "MandantSelectView_ChooseUser", "Choose user");
            UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.LoginButton), "MandantSelectView_Login", "Login");
            UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.DifferentAccountButton), "MandantSelectView_ChooseAccount", "Choose account");
            UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.RefreshMandantsButton), "MandantSelectView_RefreshMandants", "Refresh");
            UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.CancelButton), "Global_Cancel", "Cancel");
            UICustMgr.CustomizeElement(this, this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOccasionally), "MandantSelectView_ConnectionModeOccasionally", "On The Go");
            UICustMgr.CustomizeElement(this, this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOffline), "MandantSelectView_ConnectionModeOffline", "Offline");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.VersionLabel), "Global_Version", "Version:");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // Tapping the logo runs AboutCommand, and the version text follows
            // ApplicationVersionInfo on the application object.
            this.SetupClickBinding(this.FindViewById<ImageView>(Resource.Id.Logo), this.Logic.AboutCommand);
            this.SetupTextViewBinding(this.FindViewById<TextView>(Resource.Id.Version), DORRIVIKApplication.Current, "ApplicationVersionInfo");

            // Each spinner shows a list from the logic and writes the picked item to the named
            // property, CurrentMandant here. The user spinner below shows UserListPartial.
            this.SetupSpinnerBinding(this.FindViewById<Spinner>(Resource.Id.MandantList), this.Logic.MandantList, this.RenderMandantItem, this.Logic, "CurrentMandant");
            this.SetupSpinnerBinding(this.FindViewById<Spinner>(Resource.Id.UserList), this.Logic.UserListPartial, this.RenderUserItem, this.Logic, "CurrentUser");
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.UserSearchButton), this.Logic.ChooseUserCommand);
            this.SetupSpinnerBinding(this.FindViewById<Spinner>(Resource.Id.PlanungTypList), this.Logic.PlanungTypList, this.RenderPlanungTypItem, this.Logic, "CurrentPT");
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.Password), this.Logic, "Password");
            this.SetupToggleButtonBinding(this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOccasionally), this.Logic, "ConnectionModeOccasionally");
            this.SetupToggleButtonBinding(this.FindViewById<ToggleButton>(Resource.Id.AccountEditView_ConnectionModeOffline), this.Logic, "ConnectionModeOffline");

            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.LoginButton), this.Logic.LoginCommand);
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.DifferentAccountButton), this.Logic.ChooseAccountCommand);
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.RefreshMandantsButton), this.Logic.RefreshMandantsCommand);

            // The error text and the progress bar follow ErrorMessage and LongActionInProgress, so
            // failures and long actions show without code in the activity.
            this.SetupTextViewBinding(this.FindViewById<TextView>(Resource.Id.ErrorMessage), this.Logic, "ErrorMessage");
            this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.ProgressBar), this.Logic, "LongActionInProgress");
            // While the login waits for the lookups, the activity message and the cancel button show.
            this.SetupTextViewBinding(this.FindViewById<TextView>(Resource.Id.ProgressLabel), this.Logic, "ActivityMessage");
            this.SetupViewVisibilityBinding(this.FindViewById<Button>(Resource.Id.CancelButton), this.Logic.WaitFS, "Visible");
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.CancelButton), this.Logic.CancelWaitCommand);
        }

        /// <summary>
        /// The user is picked from the users of the mandant (ChooseUserCommand).
        /// </summary>
        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            // The base handler runs first; if it has already handled the request, or the request
            // is not a user browse, this method leaves it alone.
            await base.OnViewActionRequested(e);
            if (e.Handled || !(e is BrowseUserArgs))
                return;

            var bua = (BrowseUserArgs)e;
            // Item2 starts as null and is read back after the dialog as the chosen user's ID.
            var data = new WriteableTuple<List<UserBO>, int?>(bua.Users, null);
            DialogData<WriteableTuple<List<UserBO>, int?>> result;
            // Phone devices get the phone form of the browse dialog, other devices the regular
            // one; both take and return the same tuple.
            if (EDKMApplication.Current.IsPhoneDevice)
                result = await new UserBrowseDialog_Phone(this).ShowDialogAsync(data);
            else
                result = await new UserBrowseDialog(this).ShowDialogAsync(data);
            // Only Ok changes SelectedUser. The ID in Item2 is looked up in bua.Users, so an ID
            // missing from that list, or a null Item2, sets SelectedUser to null.
            if (result.Result == DialogResultEnum.Ok)
                bua.SelectedUser = bua.Users.FirstOrDefault(x => x.ID == result.Data.Item2);
            // Marked handled whether the dialog ended with Ok or Cancel.
            e.Handled = true;
        }

        private View RenderMandantItem(MandantBO item, int position, IEnumerable<MandantBO> items, View convertView, ViewGroup parent)
        {
            // Shows mandant ID and name joined by a dash, for example "12 - Central"; a null item
            // gives an empty row.
            return RenderText(item == null ? string.Empty : item.BO.MandID + " - " + item.BO.Name, convertView);
        }

        private View RenderUserItem(UserBO item, int position, IEnumerable<UserBO> items, View convertView, ViewGroup parent)
        {
            // Shows Kuerzel, then Name and Vorname, as "Kuerzel - Name Vorname"; a null item gives
            // an empty row.
            return RenderText(item == null ? string.Empty : item.BO.Kuerzel + " - " + item.BO.Name + " " + item.BO.Vorname, convertView);
        }

        private View RenderPlanungTypItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
        {
            return RenderText(item == null ? string.Empty : item.BO.Bezeichnung, convertView);
        }

        /// <summary>
        /// Reuses convertView when the spinner passes one and inflates the text-only item layout
        /// otherwise, so all three renderers share one row layout.
        /// </summary>
        private View RenderText(string text, View convertView)
        {
            View view = convertView ?? this.LayoutInflater.Inflate(Resource.Layout.SpinnerItemTextOnly, null);
            view.FindViewById<TextView>(Resource.Id.Item).Text = text;
            return view;
        }
    }
}
