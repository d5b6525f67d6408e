// Stand-in for Mono.Android (Android.Widget): text styling, compound drawables, toggle texts, list columns and the layout
// parameters of linear and relative layouts, as the app's screens set them; the stand-in keeps what it is told.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class TextView
    {
        public Color TextColor { get; private set; }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        public Typeface Typeface { get; private set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = new Typeface { Style = style };
        }

        public PaintFlags PaintFlags { get; set; }

        public GravityFlags Gravity { get; set; }

        /// <summary>The text size in pixels.</summary>
        public float TextSize { get; private set; }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            var screen = Android.App.AndroidHost.Screen;
            TextSize = unit == ComplexUnitType.Sp ? size * screen.ScaledDensity : unit == ComplexUnitType.Dip ? size * screen.Density : size;
        }

        public void SetWidth(int pixels)
        {
            LayoutParameters.Width = pixels;
        }

        public void SetHeight(int pixels)
        {
            LayoutParameters.Height = pixels;
        }

        /// <summary>Left, top, right and bottom drawables beside the text.</summary>
        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            CompoundDrawables = new[] { left, top, right, bottom };
        }

        /// <summary>Start and end are left and right on the stand-in (left-to-right text).</summary>
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom)
        {
            CompoundDrawables = new[] { start, top, end, bottom };
        }
    }

    public partial class EditText
    {
        public string Hint { get; set; }
    }

    public partial class ToggleButton
    {
        public string TextOn { get; set; }

        public string TextOff { get; set; }
    }

    public partial class ImageView
    {
        /// <summary>The drawable resource shown (0 = none set this way).</summary>
        public int ImageResource { get; private set; }

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
            SetImageDrawable(Context.Resources.GetDrawable(resId, null));
        }
    }

    public partial class GridView
    {
        public int NumColumns { get; private set; } = 1;

        public void SetNumColumns(int numColumns)
        {
            NumColumns = numColumns;
        }
    }

    public partial class Spinner
    {
        /// <summary>The adapter's item (its GetItem) at the selected position, or null when nothing is selected.</summary>
        public object SelectedItem
        {
            get
            {
                var position = SelectedItemPosition;
                if (Adapter == null || position < 0 || position >= Adapter.Count)
                    return null;
                var getItem = Adapter.GetType().GetMethod("GetItem", new[] { typeof(int) });
                return getItem?.Invoke(Adapter, new object[] { position });
            }
        }
    }

    public partial class LinearLayout
    {
        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }
        }
    }

    public partial class RelativeLayout
    {
        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }
        }
    }
}
