/*
 * Shows the view registered as "BlankView" on Android for all device forms. The base class drives
 * the screen, and this subclass only supplies a BlankVL logic and the BlankFragment layout, adding
 * no bindings of its own.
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

namespace DORRIVIK.Droid
{
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("BlankView", DeviceFormEnum.All, DevicePlatformEnum.Android)]
	public class BlankFragment : EDKMFragmentBase
	{
		protected override ViewLogicBase CreateViewLogic()
		{
			return new BlankVL();
		}

		/// <summary>
		/// Hides the base Logic with a typed view. The cast holds because CreateViewLogic returns a
		/// BlankVL.
		/// </summary>
		protected new BlankVL Logic
		{
			get { return (BlankVL)base.Logic; }
		}

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			return inflater.Inflate(Resource.Layout.BlankFragment, null);
		}

		/// <summary>
		/// Nothing to bind beyond the base bindings.
		/// </summary>
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

		}
	}
}
