/*
 * Shows the about page. It is registered under the view name AboutView for every device form and
 * platform. OnCreate inflates AboutLayout, and OnCustomizeControls then fills the caption and the
 * version text, reading the name, version and device information from EDKMApplication.Current.
 */
namespace DORRIVIK.Droid
{
    using Android.App;
    using Android.OS;

    using Android.Widget;
    using Android.Views;

    using Zendanix.Belmerel.Shared;

    using DORRIVIK.Shared.VL;

    /// <summary>
    /// About the app: its version and the device information the error log carries. A plain page
    /// (BlankVL); the device's back key leaves it.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("AboutView", DeviceFormEnum.All, DevicePlatformEnum.All)]
    public class AboutActivity : DORRIVIKActivityBase
    {
        /// <summary>
        /// Nothing on this page binds to view logic, so a BlankVL is enough for the base class.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new BlankVL();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.AboutLayout);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.VersionInfoLabel), "AboutView_Caption", "About");
            // Name and version go on the first line, and the device information follows after a
            // CRLF.
            this.FindViewById<TextView>(Resource.Id.VersionInfoText).Text = EDKMApplication.Current.ApplicationName + " " + EDKMApplication.Current.ApplicationVersionInfo + "\r\n" + EDKMApplication.Current.GetDeviceInfo();
        }
    }
}
