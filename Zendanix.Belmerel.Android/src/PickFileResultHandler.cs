/*
 * Turns the result of a file-picking activity into a file name and an in-memory copy of the file's
 * contents, delivered through the PickFileCompleted task source. A caller sets PickFileCompleted
 * before the picker returns; HandleActivityResult then queries the display name, copies the
 * content stream, completes the task and clears the source, so each source serves one pick.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Zendanix.Belmerel.Mobile;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Android
{
    public class PickFileResultHandler : ActivityResultHandlerBase
    {
        public static int PickFileResultHandlerID = 50002;

        public PickFileResultHandler()
        {
        }

        public override int ID
        {
            get { return PickFileResultHandlerID; }
        }

        public override void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Results with another request code, with no waiting caller, or without data are
            // ignored and leave PickFileCompleted untouched.
            if (requestCode != ID || PickFileCompleted == null || data == null)
                return;

            try
            {
                // Fallback name, kept when the query returns no row or an empty display name.
                string fileName = "filename.ext";

                var cursor = XDroidApplicationBase.Current.CurrentActivity.ContentResolver.Query(data.Data, null, null, null, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    try
                    {
                        string displayName = cursor.GetString(cursor.GetColumnIndex(IOpenableColumns.DisplayName));
                        if (string.IsNullOrEmpty(displayName) == false)
                            fileName = displayName;
                    }
                    finally
                    {
                        cursor.Close();
                    }
                }

                var ms = new MemoryStream();
                using (var stream = XDroidApplicationBase.Current.CurrentActivity.ContentResolver.OpenInputStream(data.Data))
                {
                    stream.CopyTo(ms);

                    // Rewinds so the consumer reads the copied bytes from the start; the memory
                    // stream stays open after the using block closes the source stream.
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                }
                var result = new Tuple<string, Stream>(fileName, ms);

                PickFileCompleted.SetResult(result);
            }
            catch
            {
                // Any failure while querying or copying completes the task with null instead of
                // faulting it.
                PickFileCompleted.SetResult(null);
            }
            finally
            {
                PickFileCompleted = null;
            }
        }

        public TaskCompletionSource<Tuple<string, Stream>> PickFileCompleted { get; set; }
    }
}
