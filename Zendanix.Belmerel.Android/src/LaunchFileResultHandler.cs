/*
 * Finishes a pending file launch when its activity result returns. A result carrying this
 * handler's request code deletes the temporary file and completes LaunchFileCompleted with true,
 * or with false if the deletion throws.
 */
using Android.Content;
using Android.App;
using System.Threading.Tasks;
using System.IO;

namespace Zendanix.Belmerel.Android
{
    public class LaunchFileResultHandler : ActivityResultHandlerBase
    {
        public static int LaunchFileResultHandlerID = 50003;
        public override int ID { get { return LaunchFileResultHandlerID; } }

        public LaunchFileResultHandler()
        {
        }
        public override void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Both properties are cleared afterwards, so a repeated result is ignored. File.Delete
            // does not throw for a missing file, so that case still reports true.
            if (requestCode != ID || LaunchFileCompleted is null || string.IsNullOrEmpty(TempFilePath))
                return;

            try
            {
                File.Delete(TempFilePath);
                LaunchFileCompleted.SetResult(true);
            }
            catch
            {
                LaunchFileCompleted.SetResult(false);
            }

            LaunchFileCompleted = null;
            TempFilePath = null;
        }

        public TaskCompletionSource<bool> LaunchFileCompleted { get; set; }
        public string TempFilePath { get; set; }
    }

}
