// Stand-in for Mono.Android (Android.Graphics): colours as one ARGB number, text styles and paint flags, as the app's views
// are told to draw their text.
using System;
using System.IO;

namespace Android.Graphics
{
    public partial struct Color
    {
        /// <summary>A colour from its 0xAARRGGBB number.</summary>
        public Color(int argb)
        {
            A = (byte)((argb >> 24) & 0xFF);
            R = (byte)((argb >> 16) & 0xFF);
            G = (byte)((argb >> 8) & 0xFF);
            B = (byte)(argb & 0xFF);
        }

        public int ToArgb()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public static implicit operator int(Color color)
        {
            return color.ToArgb();
        }
    }

    [Flags]
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
        UnderlineText = 8,
        StrikeThruText = 16,
        FakeBoldText = 32,
    }

    /// <summary>A font family; the stand-in draws nothing, so only its style is kept.</summary>
    public partial class Typeface : Java.Lang.Object
    {
        public TypefaceStyle Style { get; internal set; }
    }

    public static partial class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return DecodeStream(new MemoryStream(data, offset, length));
        }
    }
}
