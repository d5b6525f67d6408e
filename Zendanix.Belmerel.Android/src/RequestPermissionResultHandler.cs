/*
 * Sends an activity result carrying this handler's request code to one of two optional callbacks:
 * Ok calls ActionAfterGranted and Canceled calls ActionAfterDenied. Other request codes and other
 * result codes do nothing.
 */
using System;
using Android.Content;
using Android.App;

namespace Zendanix.Belmerel.Android
{
	public class RequestPermissionResultHandler : ActivityResultHandlerBase
	{
		/// <summary>
		/// The field is public, static and writable, so changing it changes ID for every instance.
		/// </summary>
		public static int RequestPermissionResultHandlerID = 50005;

		public RequestPermissionResultHandler() : base()
		{
		}

		public override int ID { get { return RequestPermissionResultHandlerID; } }

		public override void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode != ID) { return; }
			if (resultCode == Result.Ok)
			{
				if (ActionAfterGranted != null) { ActionAfterGranted(); }
			}
			else if (resultCode == Result.Canceled)
			{
				if (ActionAfterDenied != null) { ActionAfterDenied(); }
			}
		}


		public Action ActionAfterGranted { get; set; }
		public Action ActionAfterDenied { get; set; }
	}
}
