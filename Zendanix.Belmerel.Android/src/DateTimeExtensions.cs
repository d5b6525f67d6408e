using System;
using Android.OS;

namespace Zendanix.Belmerel.Android
{
    /// <summary>
    /// Builds a Java.Util.Date from separate calendar fields, so the result carries the local
    /// wall-clock time with whole seconds.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Convert a <see cref="System.DateTime"/> object to a <see cref="Java.Util.Date"/> object.
        /// </summary>
        /// <param name="date">the <see cref="System.DateTime"/> object to convert.</param>
        /// <returns>The <see cref="Java.Util.Date"/> object.</returns>
        public static Java.Util.Date ToJavaDate(this DateTime date)
        {
            // The Java constructor counts years from 1900 and months from 0, so 2023-03-15
            // 14:05:09 becomes (123, 2, 15, 14, 5, 9). Milliseconds are dropped, and Kind is
            // ignored, so the fields are read in the device's time zone.
            return new Java.Util.Date(
                date.Year - 1900,
                date.Month - 1,
                date.Day,
                date.Hour,
                date.Minute,
                date.Second);
        }

        /// <summary>
        /// Convert a <see cref="System.Nullable{System.DateTime}"/> object to a <see cref="Java.Util.Date"/> object, or returns null if value is null.
        /// </summary>
        /// <param name="date">the <see cref="System.Nullable{System.DateTime}"/> object to convert.</param>
        /// <returns>The <see cref="Java.Util.Date"/> object.</returns>
        public static Java.Util.Date ToJavaDate(this DateTime? date)
        {
            return date.HasValue
                ? new Java.Util.Date(
                    date.Value.Year - 1900,
                    date.Value.Month - 1,
                    date.Value.Day,
                    date.Value.Hour,
                    date.Value.Minute,
                    date.Value.Second)
                : null;
        }

        /// <summary>
        /// Convert a <see cref="System.DateTimeOffset"/> object to a <see cref="Java.Util.Date"/> object.
        /// </summary>
        /// <param name="date">the <see cref="System.DateTimeOffset"/> object to convert.</param>
        /// <returns>The <see cref="Java.Util.Date"/> object.</returns>
        public static Java.Util.Date ToJavaDate(this DateTimeOffset date)
        {
            // The offset is first converted to local time, so the same instant gives the same Java
            // date whatever offset it carried.
            return ToJavaDate(date.LocalDateTime);
        }

        /// <summary>
        /// Convert a <see cref="System.Nullable{System.DateTimeOffset}"/> object to a <see cref="Java.Util.Date"/> object, or returns null if value is null.
        /// </summary>
        /// <param name="date">the <see cref="System.Nullable{System.DateTimeOffset}"/> object to convert.</param>
        /// <returns>The <see cref="Java.Util.Date"/> object.</returns>
        public static Java.Util.Date ToJavaDate(this DateTimeOffset? date)
        {
            return date.HasValue
                ? ToJavaDate(date.Value.LocalDateTime)
                : null;
        }
    }
}
