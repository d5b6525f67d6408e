/*
 * Shortens a TimeSpan into compact unit text, choosing the unit by its size: whole weeks under 90
 * days, months and weeks under 365 days, years and months under 1095 days, and rounded years from
 * there on. Months and years are fixed at 30 and 365 days, and only whole days count. The unit
 * letters come from the application's translations, with w, m and y as fallbacks. A negative span
 * gives "-", and null or non-TimeSpan values give empty text.
 */
using System;
using System.Text;

namespace Zendanix.Belmerel.Shared
    {
	/// <summary>
	/// Convert an age (=timespan)  to a human-formulation, i.E. E.g. "14d" instead of "[0 Days 20 Hours 5 Minutes ...]"
	/// No conversion back can be done.
    /// The parameter "noyear" can be used to remove the "y" from the result string.
	/// </summary>
	public class TimeSpanToFriendlyTextConverter
		: IValueConverter<object, string>
		{
    private static TimeSpanToFriendlyTextConverter _defaultInstance;
    public static TimeSpanToFriendlyTextConverter DefaultInstance
        {
        get
            {
            // Created on the first read under a lock; the age and duration converters call this
            // shared instance.
            lock (_defaultInstance_lock)
                {
                if (_defaultInstance == null)
                    _defaultInstance = new TimeSpanToFriendlyTextConverter();
                return _defaultInstance;
                }
            }
        }
        #region IValueConverter Member

        public string Convert(object value, object parameter, string language)
            {

            TimeSpan timespanResult;
            if (value is TimeSpan)
                {
                timespanResult = (TimeSpan)value;
                }
            else if (value is TimeSpan?)
                {
                if (!((TimeSpan?)value).HasValue)
                    {
                    return string.Empty;
                    }
                timespanResult = ((TimeSpan?)value).Value;
                }
            else
                {
                return string.Empty;
                }


            if (timespanResult < new TimeSpan(0l))
                {
                return "-"; //negative timespans are not supported. 
                }


            if (timespanResult < new TimeSpan(90, 0, 0, 0)) // kleiner als 90 Tage: Wochen anzeigen
                {
                // Days / 7 truncates, so 20 days shows as "2w" and anything under a week as "0w".
                return string.Format("{0}{1}", (timespanResult.Days / 7).ToString(),
                    BelmerelApplicationBase.Current.GetStringTranslation("AgeConverterWeeks", "w"));
                }
            if (timespanResult < new TimeSpan(365, 0, 0, 0)) // kleiner 12 Monate: Monate + Wochen anzeigen, aber Monate annähren.
                {
                // Example: 93 days gives 3 months and 3 remaining days, which is zero weeks, so
                // the weeks part is left out and the result is "3m".
                int months = (timespanResult.Days / 30);  //4Monate werden als 120 tage gerechnet 
                int weeks = (timespanResult.Days % 30) / 7;
                System.Text.StringBuilder sb = new StringBuilder();
                if (months > 0)
                    {
                    sb.Append(months.ToString());
                    sb.Append(BelmerelApplicationBase.Current.GetStringTranslation("AgeConverterMonths", "m"));
                    }
                if (weeks > 0)
                    {
                    sb.Append(weeks.ToString());
                    sb.Append(BelmerelApplicationBase.Current.GetStringTranslation("AgeConverterWeeks", "w"));
                    }
                return sb.ToString();
                }
            else if (timespanResult < new TimeSpan(365 + 730, 0, 0, 0)) // kleiner 3 Jahre: Jahre + Monate anzeigen, aber Monate annähren
                {
                // Example: 400 days gives 1 year and 35 remaining days, which is one month, so
                // "1y1m"; exactly 365 days gives "1y".
                int years = (timespanResult.Days / 365);
                int months = (timespanResult.Days % 365) / 30;

                StringBuilder sb = new StringBuilder();
                if (years > 0)
                    {
                    sb.Append(years.ToString());
                    sb.Append(BelmerelApplicationBase.Current.GetStringTranslation("AgeConverterYears", "y"));
                    }
                if (months > 0)
                    {
                    sb.Append(months.ToString());
                    sb.Append(BelmerelApplicationBase.Current.GetStringTranslation("AgeConverterMonths", "m"));
                    }
                return sb.ToString();
                }

            else if (parameter != null && parameter.ToString().Contains("noyear"))
                {
                // Only spans of 1095 days or more reach here, and "noyear" is matched
                // case-sensitively. Rounding is half away from zero: 1277 days is about 3.499
                // years and rounds to 3, while 1278 days rounds to 4.
                return string.Format("{0}",
                        (int)System.Math.Round((((double)timespanResult.Days) / 365), MidpointRounding.AwayFromZero));
                }
            else
                {
                return string.Format("{0}{1}",
                    (int)System.Math.Round((((double)timespanResult.Days) / 365), MidpointRounding.AwayFromZero),
                    BelmerelApplicationBase.Current.GetStringTranslation("AgeConverterYears", "y"));
                }
            }

        public object ConvertBack(string value, object parameter, string language)
            {
            return null;
            }

        private static object _defaultInstance_lock = new object();
        #endregion
        }
    }
