// Stand-in for Syncfusion's SfPdfViewer for Xamarin.Android: a view that keeps a copy of the loaded PDF document and its
// view settings; it renders nothing.
using System.IO;
using Android.Content;
using Android.Widget;

namespace Syncfusion.SfPdfViewer.Android
{
    public enum PageViewMode { Continuous, PageByPage }

    public class PdfViewerToolbar
    {
        public bool Enabled { get; set; } = true;
    }

    public class SfPdfViewer : FrameLayout
    {
        public SfPdfViewer(Context context) : base(context)
        {
        }

        public PdfViewerToolbar Toolbar { get; } = new PdfViewerToolbar();
        public PageViewMode PageViewMode { get; set; }
        public float MinimumZoomPercentage { get; set; } = 100F;
        public float MaximumZoomPercentage { get; set; } = 400F;
        public float ZoomPercentage { get; set; } = 100F;

        /// <summary>
        /// The loaded document; callers may dispose their stream once LoadDocument returns.
        /// </summary>
        public byte[] Document { get; private set; }

        public void LoadDocument(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                Document = copy.ToArray();
            }
        }
    }
}
