namespace DORRIVIK.Shared.Misc
{
    using System;

    public static class Color
    {
        /// <summary>
        /// converts a color in the html color format to int. Supported formats are
		/// #AARRGGBB[;] or #RRGGBB[;]
        /// </summary>
        /// <param name="htmlcolor"></param>
        /// <returns></returns>
        public static int HTMLColorToInt(string htmlcolor)
        {
            // Null and empty strings are rejected before Trim, which would otherwise throw on
            // null.
            if (string.IsNullOrEmpty(htmlcolor))
                throw new ArgumentException("htmlcolor must be in format [#]AARRGGBB[;] or [#]RRGGBB[;]");

            byte alpha = 255;
            byte b1 = 0;
            byte b2 = 0;
            byte b3 = 0;
            // Trim strips '#' and ';' from both ends, so "#FF0000;" and "FF0000" give the same
            // result.
            htmlcolor = htmlcolor.Trim(new char[] { '#', ';' });
            // Only 8 or 6 digits after trimming are accepted; a 6-digit value gets alpha 255.
            if (htmlcolor.Length == 8)
            {
                // Convert.ToByte throws FormatException on a non-hex pair such as "GG".
                alpha = Convert.ToByte(htmlcolor.Substring(0, 2), 16);
                b1 = Convert.ToByte(htmlcolor.Substring(2, 2), 16);
                b2 = Convert.ToByte(htmlcolor.Substring(4, 2), 16);
                b3 = Convert.ToByte(htmlcolor.Substring(6, 2), 16);
            }
            else if (htmlcolor.Length == 6)
            {
                b1 = Convert.ToByte(htmlcolor.Substring(0, 2), 16);
                b2 = Convert.ToByte(htmlcolor.Substring(2, 2), 16);
                b3 = Convert.ToByte(htmlcolor.Substring(4, 2), 16);
            }
            else
                throw new ArgumentException("htmlcolor must be in format [#]AARRGGBB[;] or [#]RRGGBB[;]");

            // Alpha in the top byte; with alpha 255 the result is negative, for example "#FF0000"
            // gives 0xFFFF0000, which is -65536.
            return (alpha << 24) | (b1 << 16) | (b2 << 8) | b3;
        }

        /// <summary>
        /// converts an int to a html color representnation. The returned string will start with #
        /// </summary>
        /// <param name="color">the color to convert. The alpha component is ignored and written as FF.</param>
        /// <returns></returns>
        public static string IntToHTMLColor(int color)
        {
            // Always writes FF as alpha, whatever the top byte of color holds.
            return IntToHTMLColor(color, false);
        }

        /// <summary>
        /// converts an int to a html color representnation. The returned string will start with #
        /// </summary>
        /// <param name="color">the color to convert.</param>
        /// <param name="alphaincluded">if false, the alpha component is written as FF. If true, the alpha component is extracted from color first and then written at the beginning.</param>
        /// <returns></returns>
        public static string IntToHTMLColor(int color, bool alphaincluded)
        {
            // Reverses HTMLColorToInt: -65536 with alphaincluded true gives "#FFFF0000;".
            byte alpha, b1, b2, b3;
            if (alphaincluded)
                alpha = (byte)((color >> 24) & 0xFF);
            else
                alpha = 255;

            b1 = (byte)((color >> 16) & 0xFF);
            b2 = (byte)((color >> 8) & 0xFF);
            b3 = (byte)(color & 0xFF);
            // Always eight upper-case hex digits with alpha first, framed by '#' and ';', which
            // HTMLColorToInt accepts back.
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2};", alpha, b1, b2, b3);
        }
    }
}
