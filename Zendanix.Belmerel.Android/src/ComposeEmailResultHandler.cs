/*
 * Completes a pending compose-email task with true when the activity result for its request code
 * arrives, whatever resultCode says. It then clears ComposeEmailCompleted and TempFilePath so a
 * later request starts fresh.
 */
using Android.App;
using Android.Content;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Android
{
	public class ComposeEmailResultHandler : ActivityResultHandlerBase
	{
		public static int ComposeEmailResultHandlerID = 50004;

		public ComposeEmailResultHandler()
		{
		}

		public override int ID
		{
			get { return ComposeEmailResultHandlerID; }
		}

		public override void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode != ID || ComposeEmailCompleted == null)
				return;

			ComposeEmailCompleted.SetResult(true);
			ComposeEmailCompleted = null;
			TempFilePath = null;
		}

		public TaskCompletionSource<bool> ComposeEmailCompleted { get; set; }

		public string TempFilePath { get; set; }
	}
}
