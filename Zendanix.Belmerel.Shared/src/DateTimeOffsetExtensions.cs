/*
 * Converts DateTimeOffset values to the machine's local time zone to read or replace their date or
 * time-of-day part, and truncates or rounds values to whole minutes or seconds. The Set methods
 * build a DateTime from local parts and return it through the implicit DateTime-to-DateTimeOffset
 * conversion, which applies the local offset in effect at that instant. Nullable overloads return
 * null when the replacing value is null and use the current moment when the receiver is null. The
 * rounding methods keep the value's own offset and work on its clock fields, not on local time.
 */
using System;

namespace Zendanix.Belmerel.Shared
{
    public static class DateTimeOffsetExtensions
    {
        //Data
        public static DateTime ExtractLocalDate(this DateTimeOffset d)
        {
            return d.ToLocalTime().Date;
        }

        public static DateTime? ExtractLocalDate(this DateTimeOffset? d)
        {
            if (d == null)
                return null;
            else
                return d.Value.ToLocalTime().Date;
        }
        

        public static DateTimeOffset SetLocalDate(this DateTimeOffset d, DateTimeOffset newdate)
        {
            // Both values are converted first, so the date and time are local ones. With a local
            // offset of +01:00, a d of 07:30 +00:00 supplies 08:30 as the time of day.
            return newdate.ToLocalTime().Date + d.ToLocalTime().TimeOfDay;
        }


        public static DateTimeOffset? SetLocalDate(this DateTimeOffset? d, DateTimeOffset? newdate)
        {
            if (newdate.HasValue == false)
                return null;
            else
            {
                if (d.HasValue)
                {
                    // Converted before taking Date because the local calendar day can differ from
                    // newdate's own day near midnight.
                    newdate = newdate.Value.ToLocalTime();
                    return newdate.Value.Date + d.Value.ToLocalTime().TimeOfDay;
                }
                else
                {
                    return newdate.Value.Date + DateTime.Now.TimeOfDay;
                }
            }
        }



        //Orario
        public static TimeSpan ExtractLocalTime(this DateTimeOffset d)
        {
            return d.ToLocalTime().TimeOfDay;
        }

        public static TimeSpan? ExtractLocalTime(this DateTimeOffset? d)
        {
            if (d == null)
                return null;
            else
                return d.Value.ToLocalTime().TimeOfDay;
        }


        public static DateTimeOffset SetLocalTime(this DateTimeOffset d, TimeSpan newtime)
        {
            // With a local offset of +02:00, a d of 23:30 +00:00 falls on the next local day, and
            // newtime is placed on that day.
            return d.ToLocalTime().Date + newtime;
        }


        public static DateTimeOffset? SetLocalTime(this DateTimeOffset? d, TimeSpan? newtime)
        {
            if (newtime.HasValue == false)
                return null;
            else
            {
                if (d.HasValue)
                {
                    return d.Value.ToLocalTime().Date + newtime ?? default;
                }
                else
                {
                    return DateTimeOffset.Now.Date + newtime ?? default;
                }
            }
        }
        

        public static DateTimeOffset FloorToMinutes(this DateTimeOffset d)
        {
            // Keeps d.Offset, so 10:15:42 +02:00 becomes 10:15:00 +02:00 without any conversion.
            return new DateTimeOffset(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0, d.Offset);
        }

        public static DateTimeOffset FloorToSeconds(this DateTimeOffset d)
        {
            return new DateTimeOffset(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, 0, d.Offset);
        }


        public static DateTimeOffset CeilToMinutes(this DateTimeOffset d)
        {
            var d2 = new DateTimeOffset(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0, d.Offset);

            // 10:15:30 +02:00 becomes 10:16:00 +02:00, while 10:15:00 stays unchanged.
            d2 = d2.AddMinutes(d.Second == 0 ? 0 : 1);

            return d2;
        }

        public static DateTimeOffset CeilToSeconds(this DateTimeOffset d)
        {
            var d2 = new DateTimeOffset(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, 0, d.Offset);

            d2 = d2.AddSeconds(d.Millisecond == 0 ? 0 : 1);

            return d2;
        }
    }
}
