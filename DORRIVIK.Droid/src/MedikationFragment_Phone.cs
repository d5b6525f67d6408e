using Android.App;
using Android.Views;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The medication list on the phone: the same screen with the phone's dialogs.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("MEDIKATION", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class MedikationFragment_Phone : MedikationFragment
	{
		protected override BrowseActionDialog CreateActionDialog() => new BrowseActionDialog_Phone(Activity);

		protected override BrowseBestellungDetailDialog CreateBestellungDetailDialog() => new BrowseBestellungDetailDialog_Phone(Activity);
	}
}
