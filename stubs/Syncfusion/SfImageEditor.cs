// Stand-in for Syncfusion's SfImageEditor for Xamarin.Android: a view holding the bitmap being edited; Save (the editor's
// save button) encodes it as JPEG and offers the stream to ImageSaving, whose handler may cancel the editor's own storing.
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Syncfusion.SfImageEditor.Android
{
    public class ImageSavingEventArgs : EventArgs
    {
        public ImageSavingEventArgs(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }
        public bool Cancel { get; set; }
    }

    public class SfImageEditor : FrameLayout
    {
        /// <summary>
        /// JPEG quality of a saved image.
        /// </summary>
        private const int SaveQuality = 90;

        public SfImageEditor(Context context) : base(context)
        {
        }

        public Bitmap Bitmap { get; set; }

        public event EventHandler<ImageSavingEventArgs> ImageSaving;

        /// <summary>
        /// The last image saved and not cancelled by an ImageSaving handler.
        /// </summary>
        public byte[] SavedImage { get; private set; }

        public void Save()
        {
            if (Bitmap == null)
                return;
            using (var stream = new MemoryStream())
            {
                Bitmap.Compress(Bitmap.CompressFormat.Jpeg, SaveQuality, stream);
                stream.Position = 0;
                var args = new ImageSavingEventArgs(stream);
                ImageSaving?.Invoke(this, args);
                if (!args.Cancel)
                    SavedImage = stream.ToArray();
            }
        }
    }
}
