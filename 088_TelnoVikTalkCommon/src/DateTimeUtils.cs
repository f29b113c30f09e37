/*
 * Extension helpers for rounding, truncating, combining and shifting DateTime values between UTC
 * and fixed offsets, plus a parser for "GMT±h[:mm]" timezone strings. Each method keeps or sets
 * DateTimeKind explicitly, because the offset conversions branch on it.
 */
using System;
using System.Text.RegularExpressions;

namespace TelnoVik.Talk.Common
{
    public static class DateTimeUtils
    {
        /// <summary>
        /// Accepts hours 0–12 with an optional leading zero, an optional colon, and minutes of only
        /// 00 or 30. For example, "GMT+5:30" and "GMT-0300" match, but "GMT+13" does not.
        /// </summary>
        private static readonly Regex TimezoneRegex = new Regex("^GMT(?<sign>[+-])?(?<hours>1[0-2]|0?\\d):?(?<minutes>00|30)?$", RegexOptions.Compiled);

        /// <summary>
        /// Rounds to the nearest multiple of span using integer division. With span = 1 minute,
        /// 10:00:40 becomes 10:01 and 10:00:20 becomes 10:00. The added tick makes the exact
        /// midpoint, and also one tick below it, round up.
        /// </summary>
        public static DateTime Round(this DateTime date, TimeSpan span)
        {
            return new DateTime((date.Ticks + span.Ticks / 2 + 1) / span.Ticks * span.Ticks, date.Kind);
        }

        public static DateTime StartOfDay(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, date.Kind);
        }

        /// <summary>
        /// Takes the date from the first value, and the time of day and Kind from the second.
        /// </summary>
        public static DateTime ConcatWithTimePart(this DateOnly datePart, DateTime timePart)
        {
            return datePart.ToDateTime(TimeOnly.FromTimeSpan(timePart.TimeOfDay), timePart.Kind);
        }

        public static DateTime ConcatWithTimePart(this DateTime datePart, DateTime timePart)
        {
            return DateOnly.FromDateTime(datePart).ConcatWithTimePart(timePart);
        }

        public static DateTime TruncateMicroseconds(this DateTime dateTime)
        {
            // Drops the ticks below one millisecond, so 12:00:00.1234567 becomes 12:00:00.123.
            return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.TicksPerMillisecond, dateTime.Kind);
        }

        /// <summary>
        /// A Local or Unspecified value is treated as wall-clock time at utcOffset and shifted
        /// back. For example, 12:00 with +03:00 becomes 09:00 UTC. The machine's own timezone is
        /// not used.
        /// </summary>
        public static DateTime ToUtcWithOffset(this DateTime dateTime, TimeSpan utcOffset)
        {
            if (dateTime.Kind != DateTimeKind.Utc)
                return new DateTime(dateTime.Add(-utcOffset).Ticks, DateTimeKind.Utc);

            return dateTime;
        }

        public static DateTimeOffset ToDateTimeOffset(this DateTime dateTime, TimeSpan timezoneOffset)
        {
            // The DateTimeOffset constructor uses offset 0 for UTC values and the machine's local
            // offset otherwise. ToOffset then keeps the same instant.
            return new DateTimeOffset(dateTime).ToOffset(timezoneOffset);
        }

        public static bool TryGetTimeOffset(string timezone, out TimeSpan timeOffset)
        {
            timeOffset = TimeSpan.Zero;

            if (string.IsNullOrEmpty(timezone))
                return false;

            if (timezone == "GMT")
                return true;

            var match = TimezoneRegex.Match(timezone);

            bool sign;
            var signStr = match.Groups["sign"].Value;
            var hoursStr = match.Groups["hours"].Value;
            var minutesStr = match.Groups["minutes"].Value;

            if (string.IsNullOrEmpty(signStr) || signStr == "+")
                sign = true;
            else if (signStr == "-")
                sign = false;
            else
                return false;

            if (!int.TryParse(hoursStr, out var hours))
                return false;
            hours = sign ? hours : -hours;

            if (string.IsNullOrEmpty(minutesStr))
            {
                timeOffset = new TimeSpan(hours, 0, 0);
                return true;
            }

            if (!int.TryParse(minutesStr, out var minutes))
                return false;

            // Minutes take the hours' sign so both TimeSpan components agree. "GMT-3:30" gives
            // -03:30; without this step it would give -02:30.
            minutes = sign ? minutes : -minutes;

            timeOffset = new TimeSpan(hours, minutes, 0);
            return true;
        }
    }
}
