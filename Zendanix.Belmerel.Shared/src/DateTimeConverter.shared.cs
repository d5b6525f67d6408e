/*
 * Formats DateTime and DateTimeOffset values, nullable or not, as text and parses text back into
 * the date type named by the parameter. Convert chooses a standard format from the parameter and
 * shows DateTimeOffset values in local time; null and unsupported values become empty text.
 * ConvertBack tests the parameter keywords from the most to the least specific. When parsing
 * fails, a keyword ending in "?" gives null and any other gives a default value.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {
    public class DateTimeConverter
        : IValueConverter<object, string>
        {

        #region IValueConverter Member

        /// <summary>
        /// The optional parameter and language let callers pass the value alone; language is not
        /// used, so formatting follows the current culture.
        /// </summary>
        public string Convert(object value, object parameter = null, string language = null)
            {
            string format = "{0:g}";

            // These are case-insensitive substring tests in a fixed order: "date" wins over
            // "time", so "DateTime" selects the short date "d". With neither keyword, the general
            // short date and time "g" stays.
            if (parameter != null && parameter.ToString().ToLower().Contains("date"))
                {
                format = "{0:d}";
                }
            else if (parameter != null && parameter.ToString().ToLower().Contains("time"))
                {
                format = "{0:t}";
                }

            if (value == null)
                {
                return string.Empty;
                }
            else if (value is DateTime)
                {
                return string.Format(format, value);
                }
            else if (value is DateTime?)
                {
                DateTime? datetimeValue = (DateTime?)value;
                if (datetimeValue.HasValue)
                    {
                    return string.Format(format, datetimeValue.Value);
                    }
                else
                    {
                    return string.Empty;
                    }
                }
            else if (value is DateTimeOffset)
                {
                // LocalDateTime converts the instant to the machine's time zone before it is
                // formatted.
                return string.Format(format, ((DateTimeOffset)value).LocalDateTime);
                }
            else if (value is DateTimeOffset?)
                {
                DateTimeOffset? dtoffesetVal = (DateTimeOffset?)value;
                if (dtoffesetVal.HasValue)
                    {
                    return string.Format(format, dtoffesetVal.Value.LocalDateTime);
                    }
                else
                    {
                    return string.Empty;
                    }
                }
            else
                {
                return string.Empty;
                }
            }


        public object ConvertBack(string value, object parameter, string language)
            {


            // The order matters because the keywords nest: "datetimeoffset" contains "datetime",
            // and each nullable keyword contains its plain form. So "datetimeoffset" is rejected
            // here when "?" follows, and "datetime?" is tested before "datetime". Example:
            // "DateTimeOffset?" lowers to "datetimeoffset?", skips this branch and returns null
            // for text that does not parse.
            if (parameter != null && parameter.ToString().ToLower().Contains("datetimeoffset")
                && !parameter.ToString().ToLower().Contains("datetimeoffset?"))
                {
                DateTimeOffset datetimeoffsetresult;
                if (DateTimeOffset.TryParse(value, out datetimeoffsetresult))
                    {
                    return datetimeoffsetresult;
                    }
                else
                    {
                    return default(DateTimeOffset);
                    }
                }

            else if (parameter != null && parameter.ToString().ToLower().Contains("datetimeoffset?"))
                {
                DateTimeOffset datetimeoffsetresult;
                if (DateTimeOffset.TryParse(value, out datetimeoffsetresult))
                    {
                    return datetimeoffsetresult;
                    }
                else
                    {
                    return null;
                    }
                }

            else if (parameter != null && parameter.ToString().ToLower().Contains("datetime?"))
                {
                DateTime nullableresult;
                if (DateTime.TryParse(value, out nullableresult))
                    {
                    return nullableresult;
                    }
                else
                    {
                    return null;
                    }
                }
            else if (parameter != null && parameter.ToString().ToLower().Contains("datetime"))
                {
                DateTime result;
                if (DateTime.TryParse(value, out result))
                    {
                    return result;
                    }
                else
                    {
                    return default(DateTime);
                    }
                }

            //Fallback: return a datetime
            DateTime defaultDateTime;
            // With no parameter or an unknown one, the text is parsed as a DateTime in the current
            // culture, and default(DateTime) is returned on failure.
            if (DateTime.TryParse(value, out defaultDateTime))
                {
                return defaultDateTime;
                }
            else
                {
                return default(DateTime);
                }
            }
        #endregion
        }
    }
