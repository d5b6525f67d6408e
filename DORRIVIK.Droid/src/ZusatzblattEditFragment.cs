namespace DORRIVIK.Droid
{
	using Android.App;
	using Android.Content;
	using Android.Views;
	using Android.Widget;
	using Zendanix.Belmerel.Shared;
	using DORRIVIK.Shared;


	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = (SoftInput.AdjustPan | SoftInput.StateUnchanged))]
	[ViewRegistration("ZUSATZBLATT_EDIT", DeviceFormEnum.Tablet | DeviceFormEnum.Phone, DevicePlatformEnum.UWP | DevicePlatformEnum.Android)]
	public partial class ZusatzblattEditFragment : EDKMFragmentBase
	{

	}
}
