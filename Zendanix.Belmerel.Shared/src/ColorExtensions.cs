/*
 * Returns a colour for use against the given one: a grey input (equal R, G and B) is inverted per
 * channel, so 100,100,100 gives 155,155,155. Any other input gives a grey of 255 minus its
 * weighted brightness, clamped at 0, keeping alpha.
 */
using System.Drawing;

namespace Zendanix.Belmerel.Shared
{
    public static class ColorExtensions
    {
        public static Color GetContrastColor(this Color color)
        {
            if(color.R == color.B && color.R == color.G)
            {
                return Color.FromArgb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
            }
            else
            {
                int delta = (int)(0.299 * color.R + 0.587 * color.G + 0.144 * color.B);

                delta = System.Math.Max(255 - delta, 0);

                return Color.FromArgb(color.A, delta, delta, delta);
            }
        }
    }
}
