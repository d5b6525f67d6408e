/*
 * Registers the FLEXMEDDIAG_RPT view for Android on every device form and gives
 * DownloadedReportBaseFragment a FlexMedDiagRptVL as its logic; all other behavior is inherited.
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
	[ViewRegistration("FLEXMEDDIAG_RPT", DeviceFormEnum.All, DevicePlatformEnum.Android)]
	public class FlexMedDiagRptFragment : DownloadedReportBaseFragment
	{
		/// <summary>
		/// Returns a new logic object on each call.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new FlexMedDiagRptVL();
		}
	}
}
