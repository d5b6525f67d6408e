/*
 * Shows int values as plain digits and parses text back into an int or an int?; null and non-int
 * values become empty text.
 */
using System;
using System.Linq;

namespace Zendanix.Belmerel.Shared
    {
    public class IntToStringConverter
        : IValueConverter<object, string>
        {

        #region IValueConverter Member

        public string Convert(object value, object parameter, string language)
            {


            // "F0" prints no group separators and no decimals, so 12345 shows as 12345.
            const string format = "{0:F0}";

            if (value == null)
                {
                return string.Empty;
                }
            else if (value is int?)
                {
                return string.Format(format, ((int?)value).Value);
                }
            else if (value is int)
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

            // The keyword match ignores case, and "int?" is tested before "int" because it
            // contains it. Any parameter containing "int", such as "Int32", takes the second
            // branch. Only the nullable form returns null on a parse failure; any other parameter,
            // or none, returns 0.
            if (parameter != null && parameter.ToString().ToLower().Contains("int?"))
                {
                int nullableresult;
                if (int.TryParse(value, out nullableresult))
                    {
                    return nullableresult;
                    }
                else
                    {
                    return null;
                    }
                }
            else if (parameter != null && parameter.ToString().ToLower().Contains("int"))
                {
                int result;
                if (int.TryParse(value, out result))
                    {
                    return result;
                    }
                else
                    {
                    return 0;
                    }
                }
            else
                {


                int result;
                if (int.TryParse(value, out result))
                    {
                    return result;
                    }
                else
                    {
                    return 0;
                    }
                }
            }
        #endregion
        }
    }
