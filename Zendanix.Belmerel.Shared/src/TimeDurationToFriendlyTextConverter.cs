/*
 * Describes the span between the two items of a DateTime or DateTimeOffset tuple as short text. A
 * span under an hour gives "now"; when the calendar-year numbers differ by less than three, the
 * text comes from TimeSpanToFriendlyTextConverter; otherwise the span is counted in whole years by
 * anniversary. The items are swapped when the first is later, and the result then gets a leading
 * "-", or becomes just "-" with a "nonnegative" parameter. The keywords "noyear" and "brackets"
 * drop the year suffix and wrap the result, and DefaultInstance gives one shared instance.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {
    public class TimeDurationToFriendlyTextConverter
        : IValueConverter<object ,string>
        {
        private static TimeDurationToFriendlyTextConverter _defaultInstance;
        public static TimeDurationToFriendlyTextConverter DefaultInstance
            {
            get
                {
                // Created on the first read under a lock, so concurrent first reads share one
                // instance.
                lock (_defaultInstance_lock)
                    {
                    if (_defaultInstance == null)
                        _defaultInstance = new TimeDurationToFriendlyTextConverter();
                    return _defaultInstance;
                    }
                }
            }

        #region IValueConverter Member
        /// <summary>
        /// Takes a tuple of datetimes or datetimeoffsets and converts the duration into a human-friendly string
        /// </summary>
        /// <param name="value"></param>
        /// <param name="parameter"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public string Convert(object value, object parameter, string language)
            {
            string result;
            string parm = string.Empty;
            if (parameter != null)
                {
                parm = parameter.ToString();
                }


            DateTimeOffset date2;
            DateTimeOffset date1;

            if (value is ValueTuple<System.DateTime, System.DateTime>)
                { 
                var dts = (ValueTuple<System.DateTime, System.DateTime>)value;
                date1 = dts.Item1;
                date2 = dts.Item2;
                }
            else if (value is ValueTuple<System.DateTimeOffset, System.DateTimeOffset>)
                {
                var dts = (ValueTuple<System.DateTimeOffset, System.DateTimeOffset>)value;
                date1 = dts.Item1;
                date2 = dts.Item2;
                }
            else  return string.Empty;

            bool reversed = false;
            // Swapping keeps every later difference non-negative; the sign is added back from the
            // reversed flag.
            if(date1 > date2)
                {
                reversed = true;
                var t = date1;
                date1 = date2;
                date2 = t;
                }

            if (reversed && parm.Contains("nonnegative"))
                {
                result = "-";
                }
            else
                {
                // Im Allgemeinen reicht es Differenz am Jahr zu rechnen.
                // Das hat den Vorteil, dass Jahreswechsel mit geringerer Differenz korrekt berechnet wird.
                int yearDifference = date2.Year - date1.Year;

                // The one-hour check comes first, so "now" carries no minus sign even when the
                // items were swapped.
                if ((date2 - date1) < new TimeSpan(1, 0, 0))
                    {
                    result = string.Format("{0}", BelmerelApplicationBase.Current.GetStringTranslation("AgeConverterNow", "now"));
                    }
                else if (yearDifference < 3)
                    {
                    result = TimeSpanToFriendlyTextConverter.DefaultInstance.Convert((date2 - date1), null, language);
                    if (reversed)
                        {
                        result = "-" + result;
                        }
                    }

                else
                    {
                    // Example: a start in December of one year and an end in January three
                    // calendar years later give yearDifference 3. The shifted December is still
                    // ahead, so the result is 2, shown as "2y".
                    date1 = date1.AddYears(yearDifference);
                    var result2 = date2 - date1;
                    result = string.Format("{0}", (result2.TotalMinutes > 0 ? yearDifference : yearDifference - 1));
                    // "noyear" only affects this branch, because the span converter is called with
                    // a null parameter and keeps its own year suffix.
                    if (!parm.Contains("noyear"))
                        {
                        result += BelmerelApplicationBase.Current.GetStringTranslation("AgeConverterYears", "y");
                        }
                    if (reversed)
                        {
                        result = "-" + result;
                        }
                    }
                }
            // Brackets wrap everything, including "-" and "now".
            if (parm.Contains("brackets"))
                {
                result = "(" + result + ")";
                }

            return result;
            }

        public object ConvertBack(string value, object parameter, string language)
            {
            return null;
            }

        private static object _defaultInstance_lock = new object();

        #endregion
        }
    }
