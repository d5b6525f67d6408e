/*
 * Reads the captured photo at TempFilePath into memory when the matching activity result arrives.
 * It completes PhotoCaptureCompleted with that stream, or with null on any failure, then deletes
 * the file and clears both properties, which a caller sets before each capture.
 */
using System;
using Android.App;
using Android.Content;
using System.IO;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Android
{
	public class CapturePhotoResultHandler : ActivityResultHandlerBase
	{
		public static int CapturePhotoResultHandlerID = 50001;

		public CapturePhotoResultHandler()
		{
		}

		public override int ID
		{
			get { return CapturePhotoResultHandlerID; }
		}

		public override void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// resultCode is not checked; if the file can't be opened, the catch completes the task
			// with null.
			if (requestCode != ID || PhotoCaptureCompleted == null || string.IsNullOrEmpty(TempFilePath))
				return;

			try
			{
				var ret = new MemoryStream();

				using (FileStream fs = System.IO.File.Open(TempFilePath, FileMode.Open))
				{
					fs.CopyTo(ret);
					// Rewound to 0 so the caller reads from the start after the file is deleted.
					ret.Seek(0, SeekOrigin.Begin);
				}

				PhotoCaptureCompleted.SetResult(ret);
			}
			catch (Exception)
			{
				PhotoCaptureCompleted.SetResult(null);
			}
			finally
			{
				try
				{
					System.IO.File.Delete(TempFilePath);
				}
				catch
				{
				}

				PhotoCaptureCompleted = null;
				TempFilePath = null;
			}
		}

		public TaskCompletionSource<Stream> PhotoCaptureCompleted { get; set; }

		public string TempFilePath { get; set; }
	}
}
