// Stand-in for Android.Graphics of Mono.Android: bitmaps held as RGBA pixels, decoded with StbImageSharp and
// encoded with StbImageWriteSharp; colors and drawables as plain values.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics
{
    public partial class Bitmap : Java.Lang.Object
    {
        /// <summary>RGBA, row by row.</summary>
        readonly byte[] _pixels;

        Bitmap(int width, int height, byte[] pixels)
        {
            Width = width;
            Height = height;
            _pixels = pixels;
        }

        public int Width { get; }

        public int Height { get; }

        internal static Bitmap FromRgba(int width, int height, byte[] pixels)
        {
            return new Bitmap(width, height, pixels);
        }

        public static Bitmap CreateBitmap(Bitmap src)
        {
            return new Bitmap(src.Width, src.Height, (byte[])src._pixels.Clone());
        }

        /// <summary>The (x, y, width, height) part of the source, turned by the matrix (quarter turns).</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // The matrix is read only for its quarter turns, so scaling, translation and other
            // angles are dropped, and filter is ignored.
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
                throw new ArgumentException("The area must lie inside the bitmap.");
            var crop = new byte[width * height * 4];
            for (int row = 0; row < height; row++)
                Buffer.BlockCopy(source._pixels, ((y + row) * source.Width + x) * 4, crop, row * width * 4, width * 4);
            var result = new Bitmap(width, height, crop);
            int turns = m == null ? 0 : m.QuarterTurns;
            for (int i = 0; i < turns; i++)
                result = result.RotateClockwise();
            return result;
        }

        /// <summary>
        /// filter is ignored: pixels are always taken from the nearest source pixel, e.g. a
        /// 4-pixel-wide row scaled to 2 takes source columns 0 and 2, where Android smooths them
        /// when filter is true.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0)
                throw new ArgumentException("width and height must be > 0");
            var pixels = new byte[dstWidth * dstHeight * 4];
            for (int y = 0; y < dstHeight; y++)
            {
                int sy = (int)((long)y * src.Height / dstHeight);
                for (int x = 0; x < dstWidth; x++)
                {
                    int sx = (int)((long)x * src.Width / dstWidth);
                    Buffer.BlockCopy(src._pixels, (sy * src.Width + sx) * 4, pixels, (y * dstWidth + x) * 4, 4);
                }
            }
            return new Bitmap(dstWidth, dstHeight, pixels);
        }

        Bitmap RotateClockwise()
        {
            int w = Height, h = Width;
            var pixels = new byte[w * h * 4];
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    Buffer.BlockCopy(_pixels, (y * Width + x) * 4, pixels, (x * w + (w - 1 - y)) * 4, 4);
            return new Bitmap(w, h, pixels);
        }

        /// <summary>Writes the picture to the stream in the format; the stream stays open.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Always returns true; a failure in the writer throws instead of giving false as on
            // Android.
            var writer = new StbImageWriteSharp.ImageWriter();
            if (format == CompressFormat.Png)
                writer.WritePng(_pixels, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            else
                writer.WriteJpg(_pixels, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
            return true;
        }

        public sealed partial class CompressFormat : Java.Lang.Object
        {
            CompressFormat(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public static CompressFormat Jpeg { get; } = new CompressFormat("JPEG");

            public static CompressFormat Png { get; } = new CompressFormat("PNG");
        }
    }

    public static partial class BitmapFactory
    {
        /// <summary>Decodes a JPEG/PNG/BMP/GIF from the stream's position on; the stream is left open.
        /// Null when the data are no picture.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return Decode(copy.ToArray());
        }

        public static Task<Bitmap> DecodeStreamAsync(Stream stream)
        {
            return Task.Run(() => DecodeStream(stream));
        }

        public static Bitmap DecodeFile(string pathName)
        {
            return File.Exists(pathName) ? Decode(File.ReadAllBytes(pathName)) : null;
        }

        static Bitmap Decode(byte[] data)
        {
            try
            {
                var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                return Bitmap.FromRgba(image.Width, image.Height, image.Data);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>A drawing surface; the stand-in draws nothing.</summary>
    public partial class Canvas : Java.Lang.Object
    {
        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }

    /// <summary>Only rotations are kept, in whole quarter turns.</summary>
    public partial class Matrix : Java.Lang.Object
    {
        float _degrees;

        public Matrix()
        {
        }

        public bool PostRotate(float degrees)
        {
            _degrees += degrees;
            return true;
        }

        internal int QuarterTurns
        {
            get
            {
                // Math.Round rounds halves to even, so 45 degrees gives no turn and 135 gives two;
                // -90 gives -1, which becomes 3.
                var turns = (int)Math.Round(_degrees / 90.0) % 4;
                return turns < 0 ? turns + 4 : turns;
            }
        }
    }

    public partial struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public byte A { get; set; }

        public static Color Transparent
        {
            get { return new Color(0, 0, 0, 0); }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
    }

    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}
