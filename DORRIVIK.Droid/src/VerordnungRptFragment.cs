/*
 * Registers the prescription report view "VERORDNUNG_RPT" for Android on all device forms.
 * DownloadedReportBaseFragment handles layout and display, and this subclass only chooses the
 * logic object that the base drives.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared.VL;
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("VERORDNUNG_RPT", DeviceFormEnum.All, DevicePlatformEnum.Android)]
	public class VerordnungRptFragment : DownloadedReportBaseFragment
	{
		/// <summary>
		/// Prescription report screen; only the logic type differs from the other downloaded
		/// reports.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			// Each call returns a fresh VerordnungRptVL instance.
			return new VerordnungRptVL();
		}
	}
}
