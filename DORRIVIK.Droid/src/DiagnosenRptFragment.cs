/*
 * Registers the DIAGNOSEN_RPT view for Android on every device form and hands
 * DownloadedReportBaseFragment a DiagnosenRptVL as its logic; everything else is inherited.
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
	[ViewRegistration("DIAGNOSEN_RPT", DeviceFormEnum.All, DevicePlatformEnum.Android)]
	public class DiagnosenRptFragment : DownloadedReportBaseFragment
	{
		/// <summary>
		/// Returns a new logic object on each call.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new DiagnosenRptVL();
		}
	}
}
