/*
 * Formats decimal values with a number of decimal places chosen by the parameter and reads user
 * text back into a decimal. Convert builds an "N" format string. ConvertBack hands the text to
 * ParseToDecimal, which rewrites it in the current culture's notation before decimal.TryParse.
 * Only a "decimal?" parameter gives null for text that does not parse; every other parameter gives
 * zero.
 */
using System;
using System.Linq;

namespace Zendanix.Belmerel.Shared
    {
    public class DecimalToStringConverter
        : IValueConverter<object, string>
        {

        #region IValueConverter Member

        public string Convert(object value, object parameter, string language)
            {


            int decimalplaces;
            // A missing, non-numeric or negative parameter selects plain "N", which uses the
            // culture's default number of decimals.
            if (parameter != null)
                {
                if (!int.TryParse(parameter.ToString(), out decimalplaces))
                    {
                    decimalplaces = -1;
                    }
                }
            else
                {
                decimalplaces = -1;
                }

            string format;
            if (decimalplaces < 0)
                {
                format = "{0:N}";
                }
            else
                {
                // Doubled braces are literal, so the parameter "2" produces the format "{0:N2}";
                // with comma grouping, 1234.5 becomes 1,234.50.
                format = string.Format("{{0:N{0}}}", decimalplaces);
                }

            if (value == null)
                {
                return string.Empty;
                }
            else if (value is decimal?)
                {
                return string.Format(format, ((decimal?)value).Value);
                }
            else if (value is decimal)
                {
                return string.Format(format, value);
                }
            else
                {
                return string.Empty;
                }
            }

        public object ConvertBack(string value, object parameter, string language)
            {

            // "decimal?" is tested first because "decimal" is a substring of it.
            if (parameter != null && parameter.ToString().ToLower().Contains("decimal?"))
                {
                decimal? nullableresult = ParseToDecimal(value);

                if (nullableresult.HasValue)
                    {
                    return nullableresult.Value;
                    }
                else
                    {
                    return null;
                    }
                }
            else if (parameter != null && parameter.ToString().ToLower().Contains("decimal"))
                {
                decimal? result = ParseToDecimal(value);
                if (result.HasValue)
                    {
                    return result.Value;
                    }
                else
                    {
                    return decimal.Zero;
                    }
                }
            else
                { //Fallback decimal
                decimal? result = ParseToDecimal(value);
                if (result.HasValue)
                    {
                    return result.Value;
                    }
                else
                    {
                    return decimal.Zero;
                    }
                }
            }

        private decimal? ParseToDecimal(string text)
            {
            // Formatting a known value that has two decimals in the current culture puts that
            // culture's decimal separator third from the end; for example, "123456,78" yields ','.
            var value = 123456.78m;
            char[] digits = value.ToString().ToCharArray();


            //Create a source string from scratch, using the current culture's decimal separator only

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            char decimalseparator;
            char c1 = digits[digits.Length - 3];
            if ((c1 < '0') || (c1 > '9'))
                decimalseparator = c1;
            else
                decimalseparator = '\0';  //No decimal separator, ignore all other separators


            bool separatorDone = false;
            bool negative = false;
            // Scans from the right: the first "." or "," becomes the decimal separator, a minus
            // sign makes the result negative, and all other non-digits are dropped. For example
            // "1.234,5" becomes "1234.5", read with "." as the separator.
            foreach (char c in text.Reverse().ToArray())
                {
                if (c >= '0' && c <= '9') //It is a numeric
                    sb.Append(c);
                else if (c == '-')
                    negative = true;
                else
                    {  //It is not numeric
                        // Only the rightmost '.' or ',' is kept, so a single separator always
                        // marks the decimals: "1,234" parses as 1.234. In a culture using ',', the
                        // text "1,234.56" becomes "1234,56", that is 1234.56.
                        if (!separatorDone && (c == '.' || c == ','))
                        {
                    sb.Append(decimalseparator);
                            separatorDone = true;
                        }
                    }
                }
            // The sign is added after the scan so that it ends up in front once the string is
            // reversed. A '-' anywhere in the input counts, so "12-3" gives -123.
            if (negative)
                sb.Append('-');

            //Convert string to decimal
            decimal result;
            // Reversing restores the reading order; empty or sign-only text fails TryParse and
            // gives null.
            if (decimal.TryParse(new string(sb.ToString().ToCharArray().Reverse().ToArray()), out result))
                {
                return result;
                }
            else
                {
                return null;
                }
            }
        #endregion
        }
    }
