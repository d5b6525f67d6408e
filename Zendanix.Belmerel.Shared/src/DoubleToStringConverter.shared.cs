/*
 * Shows double values as "N" formatted text with the number of decimal places given by the
 * parameter, and parses text back into a double or, for a "double?" parameter, a nullable double.
 */
using System;
using System.Linq;

namespace Zendanix.Belmerel.Shared
    {
    public class DoubleToStringConverter
        : IValueConverter<object, string>
        {

        #region IValueConverter Member

        public string Convert(object value, object parameter, string language)
            {


            int decimalplaces;
            // A missing or non-numeric parameter means zero decimals, so with comma grouping
            // 1234.567 shows as 1,235, while the parameter "1" gives 1,234.6.
            if (parameter != null)
                {
                if (!int.TryParse(parameter.ToString(), out decimalplaces))
                    {
                    decimalplaces = 0;
                    }
                }
            else
                {
                decimalplaces = 0;
                }

            string format = string.Format("{{0:N{0}}}", decimalplaces);

            if (value == null)
                {
                return string.Empty;
                }
            else if (value is double?)
                {
                return string.Format(format, ((double?)value).Value);
                }
            else if (value is double)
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

            // "double?" must be checked before "double", which it contains. Only the nullable
            // keyword returns null on failure; every other case returns 0.0. Parsing uses the
            // current culture.
            if (parameter != null && parameter.ToString().ToLower().Contains("double?"))
                {
                double nullableresult;

                if (double.TryParse(value, out nullableresult))
                    {
                    return nullableresult;
                    }
                else
                    {
                    return null;
                    }
                }
            else if (parameter != null && parameter.ToString().ToLower().Contains("double"))
                {
                double result;

                if (double.TryParse(value, out result))
                    {
                    return result;
                    }
                else
                    {
                    return 0.0;
                    }
                }
            else
                { //Fallback double
                double result;
                if (double.TryParse(value, out result))
                    {
                    return result;
                    }
                else
                    {
                    return 0.0;
                    }
                }
            }


        #endregion
        }
    }
