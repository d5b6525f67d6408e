/*
 * Registers the medication report view "MEDIKATION_RPT" for Android on all device forms.
 * DownloadedReportBaseFragment supplies the layout and display, and this subclass only provides
 * the logic object that the base works with.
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
	[ViewRegistration("MEDIKATION_RPT", DeviceFormEnum.All, DevicePlatformEnum.Android)]
	public class MedikationRptFragment : DownloadedReportBaseFragment
	{
		/// <summary>
		/// Medication report screen; behaviour comes from DownloadedReportBaseFragment with
		/// MedikationRptVL.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			// Each call returns a fresh MedikationRptVL instance.
			return new MedikationRptVL();
		}
	}
}
