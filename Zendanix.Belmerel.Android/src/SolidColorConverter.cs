/*
 * Builds an Android Color from an int, a hex string or a byte tuple, and returns Transparent for
 * other types, empty strings and strings of the wrong length. The parameter is matched as a
 * case-insensitive substring: "alphaincluded" takes alpha from an int's top byte, and "mild"
 * scales alpha down, so one parameter can carry both.
 */
using System;
using Zendanix.Belmerel.Shared;
using Android.Graphics;

namespace Zendanix.Belmerel.Android
{
	public class SolidColorConverter : IValueConverter<object, Color>
	{
		public Color Convert(object value, object parameter, string language)
		{
			if (value is int)
			{
				byte a = 255, r, g, b;
				var color = (int)value;

				// Without alphaincluded the int's top byte is ignored: 0x336699 gives a=255, r=51,
				// g=102, b=153.
				if (parameter != null && parameter.ToString().ToLower().Contains("alphaincluded"))
				{
					a = (byte)((color >> 24) & 0xFF);
				}
				else
				{
					a = 255;
				}

				if (parameter != null && parameter.ToString().ToLower().Contains("mild"))
				{
					// Ints keep 40% of alpha, integer-truncated: 255 * 40 / 100 = 102.
					a = (byte)(a * 40 / 100);
				}

				r = (byte)((color >> 16) & 0xFF);
				g = (byte)((color >> 8) & 0xFF);
				b = (byte)((color) & 0xFF);
				return new Color(r, g, b, a);
			}
			else if (value is string)
			{
				var color = value as string;
				if (string.IsNullOrEmpty(color))
					return Color.Transparent;

				byte a = 255, r = 0, g = 0, b = 0;
				// Leading and trailing '#' and ';' are stripped; 8 characters read as AARRGGBB, 6
				// as RRGGBB, and non-hex digits make Convert.ToByte throw.
				color = color.Trim(new[] { '#', ';' });

				if (color.Length == 8)
				{
					a = System.Convert.ToByte(color.Substring(0, 2), 16);
					r = System.Convert.ToByte(color.Substring(2, 2), 16);
					g = System.Convert.ToByte(color.Substring(4, 2), 16);
					b = System.Convert.ToByte(color.Substring(6, 2), 16);
				}
				else if (color.Length == 6)
				{
					r = System.Convert.ToByte(color.Substring(0, 2), 16);
					g = System.Convert.ToByte(color.Substring(2, 2), 16);
					b = System.Convert.ToByte(color.Substring(4, 2), 16);
				}
				else
				{
					return Color.Transparent;
				}

				if (parameter != null && parameter.ToString().ToLower().Contains("mild"))
				{
					// Strings and tuples keep 30% of alpha: 255 * 30 / 100 = 76, with the fraction
					// dropped.
					a = (byte)(a * 30 / 100);
				}

				return new Color(r, g, b, a);
			}
			else if (value is Tuple<byte, byte, byte>)
			{
				byte a = 255, r = 0, g = 0, b = 0;

				var tuple = value as Tuple<byte, byte, byte>;
				r = tuple.Item1;
				g = tuple.Item2;
				b = tuple.Item3;

				if (parameter != null && parameter.ToString().ToLower().Contains("mild"))
				{
					a = (byte)(a * 30 / 100);
				}

				return new Color(r, g, b, a);
			}
			else if (value is Tuple<byte, byte, byte, byte>)
			{
				byte a = 255, r = 0, g = 0, b = 0;

				var tuple = value as Tuple<byte, byte, byte, byte>;
				// The four-byte tuple is ordered alpha, red, green, blue.
				a = tuple.Item1;
				r = tuple.Item2;
				g = tuple.Item3;
				b = tuple.Item4;

				if (parameter != null && parameter.ToString().ToLower().Contains("mild"))
				{
					a = (byte)(a * 30 / 100);
				}

				return new Color(r, g, b, a);
			}
			else
			{
				return Color.Transparent;
			}
		}
		public object ConvertBack(Color value, object parameter, string language)
		{
			return null;
		}




	}
}
