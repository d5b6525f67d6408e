/*
 * Turns a birth date into age text, measured either to the current time or between the two items
 * of a date tuple. Spans whose calendar-year numbers differ by less than three go to
 * TimeSpanToFriendlyTextConverter for week, month or year text, and longer ones become whole
 * completed years. The parameter keywords "label" and "brackets" add the translated word "Age" in
 * front and wrap the result. DefaultInstance exposes one shared instance, created the first time
 * it is read.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {
    public class BirthdayToAgeConverter
        : IValueConverter<object, string>
        {
        private static BirthdayToAgeConverter _defaultInstance;
        public static BirthdayToAgeConverter DefaultInstance
            {
            get
                {
                // The lock object is a static field, and it is initialised before any static
                // member runs, so it exists here even though it is declared at the end of the
                // class.
                lock (_defaultInstance_lock)
                    {
                    if (_defaultInstance == null)
                        _defaultInstance = new BirthdayToAgeConverter();
                    return _defaultInstance;
                    }

                }
            }
        #region IValueConverter Member


        /// <summary>
        /// Converts datetimeoffset to AgeString. Value can be DateTime, DateTimeOffset or a tuple.
        /// The tuple is convenient for calculations like: What will be the age in 10 years?
        /// (birthtimeoffset) (birthtimeoffset.Add(TimeSpan.FromeDays(10*356.25)) 
        /// But: Left value must be smaller than right value.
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

            if (value is DateTimeOffset)
                {
                // Both ends are moved to UTC so that their year numbers are read at the same
                // offset.
                date1 = ((DateTimeOffset)value).ToUniversalTime();
                date2 = DateTimeOffset.Now.ToUniversalTime();
                }
            else if (value is DateTime)
                {
                // The DateTime converts implicitly to DateTimeOffset, and here both ends stay in
                // local time without the UTC step.
                date1 = (DateTime)value;
                date2 = DateTime.Now;
                }

            else if (value is ValueTuple<System.DateTime, System.DateTime>)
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
            else return string.Empty;

            int yearDifference = date2.Year - date1.Year;

            // A date1 later than date2 also lands here and gives a negative span, which the span
            // converter shows as "-".
            if (yearDifference < 3)
                {
                result = TimeSpanToFriendlyTextConverter.DefaultInstance.Convert((date2 - date1), null, language);
                }

            else
                {
                // date1 becomes the anniversary in date2's year; if that moment has not passed
                // yet, a zero difference included, one year is subtracted. Example: born in June
                // and measured in March 24 calendar years later gives 24 - 1 = 23.
                date1 = date1.AddYears(yearDifference);
                var result2 = date2 - date1;
                result = string.Format("{0}", result2.TotalMinutes > 0 ? yearDifference : yearDifference - 1);
                }
            // Both checks are case-sensitive; the label is added first, so "label brackets" gives
            // "(Age 23)" with the translated word.
            if (parm.Contains("label"))
                {
                result = BelmerelApplicationBase.Current.GetStringTranslation("BelmerelAgeConverter_Age", "Age") + " " + result;
                }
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
        #endregion
        private static object _defaultInstance_lock = new object();
        }
    }
