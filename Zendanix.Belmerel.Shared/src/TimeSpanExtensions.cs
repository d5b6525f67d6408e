using System;

namespace Zendanix.Belmerel.Shared
{
    // a time of day carries no date info and physically it is equal to a TimeSpan
    // so instead of making our own type or put extra info field, we use TimeSpan and use methods to convert to Date

    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Adds the time of day to today's local midnight. Spans of 24 hours or more, or negative
        /// ones, land on another day.
        /// </summary>
        public static DateTime ToDateTime(this TimeSpan ts)
        {
            var y = DateTime.Now;
            return new DateTime(y.Year, y.Month, y.Day) + ts;
        }

        public static DateTime? ToDateTime(this TimeSpan? ts)
        {
            if (ts.HasValue)
            {
                var y = DateTime.Now;
                return new DateTime(y.Year, y.Month, y.Day) + ts;
            }
            else
                return null;
        }

        public static DateTimeOffset ToDateTimeOffset(this TimeSpan ts)
        {
            var y = DateTime.Now;
            // The TimeSpan is added as a time of day to today's local midnight, with the local offset.
            return new DateTimeOffset(new DateTime(y.Year, y.Month, y.Day) + ts);
        }

        public static DateTimeOffset? ToDateTimeOffset(this TimeSpan? ts)
        {
            if (ts.HasValue)
            {
                var y = DateTime.Now;
                return new DateTimeOffset(new DateTime(y.Year, y.Month, y.Day) + ts.Value);
            }
            else
                return null;
        }
    }
}
