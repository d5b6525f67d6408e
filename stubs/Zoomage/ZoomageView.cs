// Stand-in for the Zoomage library's ZoomageView: an ImageView that can be zoomed; Reset returns it to the unzoomed image.
using Android.Content;
using Android.Widget;

namespace Com.Jsibbold.Zoomage
{
    public class ZoomageView : ImageView
    {
        public ZoomageView(Context context) : base(context)
        {
        }

        public bool Zoomable { get; set; } = true;

        /// <summary>
        /// The current zoom factor; 1 is the unzoomed image.
        /// </summary>
        public float CurrentScaleFactor { get; private set; } = 1F;

        public void Reset()
        {
            CurrentScaleFactor = 1F;
        }
    }
}
