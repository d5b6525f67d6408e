// Stand-in for Mono.Android (Android.Views): how an activity's window reacts to the soft keyboard, as the app declares it.
using System;

namespace Android.Views
{
    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustUnspecified = 0,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48,
    }
}

namespace Android.Views
{
    public partial class View
    {
        /// <summary>Any object the app keeps with the view.</summary>
        public object Tag { get; set; }

        /// <summary>The resource id of the background set by SetBackgroundResource (0 = none).</summary>
        public int BackgroundResource { get; private set; }

        public void SetBackgroundResource(int resid)
        {
            BackgroundResource = resid;
        }

        public float ScaleX { get; set; } = 1F;

        public float ScaleY { get; set; } = 1F;

        public bool Clickable { get; set; } = true;

        /// <summary>True once the view sits in a view tree.</summary>
        public bool IsLaidOut
        {
            get { return Parent != null; }
        }

        /// <summary>The stand-in has no window tokens: null, as for a view not attached to a window.</summary>
        public Android.OS.IBinder WindowToken
        {
            get { return null; }
        }
    }

    public partial class ViewGroup
    {
        /// <summary>Layout parameters with margins (pixels).</summary>
        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source.Width, source.Height)
            {
                if (source is MarginLayoutParams m)
                {
                    LeftMargin = m.LeftMargin;
                    TopMargin = m.TopMargin;
                    RightMargin = m.RightMargin;
                    BottomMargin = m.BottomMargin;
                }
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }
        }
    }
}

namespace Android.Views
{
    public partial class LayoutInflater
    {
        public static LayoutInflater FromContext(Android.Content.Context context)
        {
            return From(context);
        }
    }
}
