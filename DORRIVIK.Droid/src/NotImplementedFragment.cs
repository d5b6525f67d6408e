using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The page a resident menu entry opens when no view is registered under its name: a blank page.
	/// </summary>
	[ViewRegistration("NotImplementedView", DeviceFormEnum.All, DevicePlatformEnum.Android)]
	public class NotImplementedFragment : BlankFragment
	{
	}
}
