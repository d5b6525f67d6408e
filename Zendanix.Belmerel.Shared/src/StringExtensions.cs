/*
 * String helpers for parsing enum values, splitting delimited text, shortening text, repeating it
 * and Base64 decoding. The three shortening methods first trim spaces, line feeds and carriage
 * returns from both ends, then cut to the limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zendanix.Belmerel.Shared
  
{
    public static class StringExtensions
    {
        public static TEnum? ToEnum<TEnum>(this string stringvalue) where TEnum : struct, Enum
        {
            var allvalues = Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
            // Matching is by exact, case-sensitive name. No match, including a null string, gives
            // null.
            if (allvalues.Any(x => x.ToString() == stringvalue))
                return allvalues.First(x => x.ToString() == stringvalue);
            else return null;
        }

        public static TEnum? ToEnumFromStringValue<TEnum>(this string stringvalue) where TEnum : struct, Enum
        {
            var allvalues = Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
            if (allvalues.Any(x => x.GetStringValue() == stringvalue))
                return allvalues.First(x => x.GetStringValue() == stringvalue);
            else return null;
        }


        public static IEnumerable<TItem> ToListFromDelimitedString<TItem>(this string delimitedstring, Func<string, TItem> itemcreator, string delimiter = ",", bool removeEmptyEntries = true)
        {
            // Splits on the whole delimiter string, so with the defaults a,,b gives two items.
            // Select is lazy, so itemcreator runs again on each enumeration.
            return delimitedstring.Split(new string[] { delimiter }, removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : 0).ToList().Select(x => itemcreator.Invoke(x));
        }

        public static string TrimMaxLengthWithFinishingEllipsis(this string original, int maxlength)
        {
            if (string.IsNullOrEmpty(original))
                return original;
            var trimmed = original.Trim(new char[] { ' ', '\n', '\r' });
            // Keeps the first maxlength minus 3 characters plus three dots, so abcdefgh with 6
            // gives abc.... A maxlength of 3 or less leaves the trimmed text uncut.
            if (trimmed.Length > maxlength && maxlength > 3)
                return $"{trimmed.Substring(0, maxlength - 3)}...";
            else
                return trimmed;
        }

        public static string TrimMaxLengthWithStartingEllipsis(this string original, int maxlength)
        {
            if (string.IsNullOrEmpty(original))
                return original;
            var trimmed = original.Trim(new char[] { ' ', '\n', '\r' });
            // Keeps the last maxlength minus 3 characters: abcdefgh with 6 starts at index 5 and
            // gives ...fgh.
            if (trimmed.Length > maxlength && maxlength > 3)
                return $"...{trimmed.Substring(trimmed.Length - maxlength + 3, maxlength - 3)}";
            else
                return trimmed;
        }

        public static string TrimMaxLength(this string original, int maxlength)
        {
            if (string.IsNullOrEmpty(original))
                return original;
            var trimmed = original.Trim(new char[] { ' ', '\n', '\r' });
            // A negative maxlength makes Substring throw.
            if (trimmed.Length > maxlength)
                return trimmed.Substring(0, maxlength);
            else
                return trimmed;
        }

        public static string Repeat(this string stringtorepeat, int count)
        {
            if (stringtorepeat == null)
                return null;

            var sb = new StringBuilder();
            // A count of zero or less yields an empty string.
            for (int i = 0; i < count; i++)
            {
                sb.Append(stringtorepeat);
            }
            return sb.ToString();
        }

        public static byte[] FromBase64StringToByteArray(this string stringtoconvert)
        {
            // Input that is not valid Base64 throws a FormatException.
            return Convert.FromBase64String(stringtoconvert);
        }


    }
}
