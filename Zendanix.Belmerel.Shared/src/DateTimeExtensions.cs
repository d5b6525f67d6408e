/*
 * Replaces the date or time-of-day part of a DateTime and truncates or rounds values to whole
 * minutes or seconds. Nullable overloads return null when the replacing part is null, and take the
 * missing part from the current local moment when the receiver is null.
 */
using System;

namespace Zendanix.Belmerel.Shared
{
    public static class DateTimeExtensions
    {
        //Data
        public static DateTime SetLocalDate(this DateTime d, DateTime newdate)
        {
            // Moves d's time of day onto newdate's calendar day; a d at 14:30 gives newdate's day
            // at 14:30.
            return newdate.Date + d.TimeOfDay;
        }


        public static DateTime? SetLocalDate(this DateTime? d, DateTime? newdate)
        {
            if(newdate.HasValue == false)
                return null;
            else
            {
                if (d.HasValue)
                {
                    return newdate.Value.Date + d.Value.TimeOfDay;
                }
                else
                {
                    return newdate.Value.Date + DateTime.Now.TimeOfDay;
                }
            }
        }


        //Orario
        public static DateTime SetLocalTime(this DateTime d, TimeSpan newtime)
        {
            return d.Date + newtime;
        }


        public static DateTime? SetLocalTime(this DateTime? d, TimeSpan? newtime)
        {
            if (newtime.HasValue == false)
                return null;
            else
            {
                if (d.HasValue)
                {
                    // The sum is lifted to DateTime? because newtime is nullable; ?? default only
                    // unwraps it, since newtime was checked above.
                    return d.Value.Date + newtime ?? default;
                }
                else
                {
                    return DateTime.Now.Date + newtime ?? default;
                }
            }
        }
        

        public static DateTime FloorToMinutes(this DateTime d)
        {
            // Drops seconds and sub-second ticks, so 10:15:42.7 becomes 10:15:00.
            return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0);
        }


        public static DateTime FloorToSeconds(this DateTime d)
        {
            return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, 0);
        }


        public static DateTime CeilToMinutes(this DateTime d)
        {
            var d2 = new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0);

            // Adds a minute only when seconds are nonzero: 10:15:30 becomes 10:16:00, while
            // 10:15:00 stays.
            d2 = d2.AddMinutes(d.Second == 0 ? 0 : 1);

            return d2;
        }


        public static DateTime CeilToSeconds(this DateTime d)
        {
            var d2 = new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, 0);

            // Adds a second only when milliseconds are nonzero: 10:15:30.250 becomes 10:15:31.
            d2 = d2.AddSeconds(d.Millisecond == 0 ? 0 : 1);

            return d2;
        }
    }
}
