/*
 * Extension helpers for DateTime, DateTimeOffset and DateOnly: rounding and tick truncation, day
 * and month boundaries, joining one value's date with another's time of day, shifting wall time to
 * UTC by an offset, and parsing "GMT±h[:mm]" text into an offset. The methods are independent,
 * except that ToEndOfTheDay builds on the private Tomorrow, which builds on ToStartOfTheDay.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

using JetBrains.Annotations;

namespace TelnoVik.Talk.Common.Date;

public static class DateTimeUtils
{
    /// <summary>
    /// Hours run from 0 to 12 with an optional leading zero, the colon is optional, and minutes may
    /// only be 00 or 30. "GMT+5:30", "GMT-03" and "GMT7" match; "GMT+13" and "GMT+5:45" do not.
    /// </summary>
    private static readonly Regex TimezoneRegex = new Regex(@"^GMT(?<sign>[+-])?(?<hours>1[0-2]|0?\d):?(?<minutes>00|30)?$", RegexOptions.Compiled);

    public static DateTime Round(this DateTime date, TimeSpan span)
    {
        // Adds half a span plus one tick, then integer division floors to a multiple of span. With
        // a 10-minute span, 12:05:00 becomes 12:10 and 12:04:59 becomes 12:00. The span must be
        // non-zero.
        return new DateTime((date.Ticks + span.Ticks / 2 + 1) / span.Ticks * span.Ticks, date.Kind);
    }

    public static DateTime StartOfDay(this DateTime date)
    {
        return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, date.Kind);
    }

    public static DateTimeOffset ToStartOfTheDay(this DateTimeOffset dateTimeOffset)
    {
        return new DateTimeOffset(dateTimeOffset.Year, dateTimeOffset.Month, dateTimeOffset.Day, 0, 0, 0, dateTimeOffset.Offset);
    }

    public static DateTimeOffset ToEndOfTheDay(this DateTimeOffset dateTimeOffset)
    {
        // The next midnight minus one tick, i.e. 23:59:59.9999999 at the same offset.
        return dateTimeOffset.Tomorrow().AddTicks(-1);
    }

    public static DateOnly ToStartOfTheMonth(this DateTimeOffset dateTimeOffset)
    {
        // Year and month come from the value's own offset-local components, and the offset itself
        // is dropped.
        return new DateOnly(dateTimeOffset.Year, dateTimeOffset.Month, 1);
    }

    private static DateTimeOffset Tomorrow(this DateTimeOffset dateTimeOffset)
    {
        return dateTimeOffset.ToStartOfTheDay().AddDays(1);
    }

    public static DateTime ConcatWithTimePart(this DateOnly datePart, DateTime timePart)
    {
        // Time of day and Kind both come from timePart; only the calendar date of datePart is
        // kept.
        return datePart.ToDateTime(TimeOnly.FromTimeSpan(timePart.TimeOfDay), timePart.Kind);
    }

    public static DateTime ConcatWithTimePart(this DateTime datePart, DateTime timePart)
    {
        return DateOnly.FromDateTime(datePart).ConcatWithTimePart(timePart);
    }

    public static DateTime TruncateMicroseconds(this DateTime dateTime)
    {
        // 10,000 ticks is one millisecond, so ticks below it are dropped: 12:00:00.1234567 becomes
        // 12:00:00.123.
        return new DateTime(dateTime.Ticks - dateTime.Ticks % 10_000, dateTime.Kind);
    }

    public static DateTime TruncateSeconds(this DateTime dateTime)
    {
        // 600,000,000 ticks is one minute, so 12:34:56.7 becomes 12:34:00.
        return new DateTime(dateTime.Ticks - dateTime.Ticks % 600_000_000, dateTime.Kind);
    }

    public static DateTime TruncateMinutes(this DateTime dateTime)
    {
        // 36,000,000,000 ticks is one hour, so 12:34:56 becomes 12:00:00.
        return new DateTime(dateTime.Ticks - dateTime.Ticks % 36_000_000_000, dateTime.Kind);
    }

    public static DateTime ToUtcWithOffset(this DateTime dateTime, TimeSpan utcOffset)
    {
        // Local and Unspecified values are both read as wall time at utcOffset, so 15:00 at +3h
        // gives 12:00 UTC; Utc values come back unchanged.
        if (dateTime.Kind != DateTimeKind.Utc)
        {
            return new DateTime(dateTime.Add(-utcOffset).Ticks, DateTimeKind.Utc);
        }

        return dateTime;
    }

    public static DateTimeOffset ToDateTimeOffset(this DateTime dateTime, TimeSpan timezoneOffset)
    {
        // The DateTimeOffset constructor uses Kind: Utc gets a zero offset, while Local and
        // Unspecified get the machine's local offset. The same instant is then re-expressed at
        // timezoneOffset.
        return new DateTimeOffset(dateTime).ToOffset(timezoneOffset);
    }

    public static bool TryGetTimeOffset([NotNullWhen(true)] string? timezone, out TimeSpan timeOffset)
    {
        // Null or empty returns false, and a bare "GMT" short-circuits with a zero offset.
        timeOffset = TimeSpan.Zero;
        if (string.IsNullOrEmpty(timezone))
        {
            return false;
        }

        if (timezone == "GMT")
        {
            return true;
        }

        // A failed match leaves every group empty. The sign then reads as plus, and the empty
        // hours fail int.TryParse, which is what returns false.
        var match = TimezoneRegex.Match(timezone);
        bool isPlus;
        var hoursPart = match.Groups["hours"].Value;
        var minutesPart = match.Groups["minutes"].Value;
        var sign = match.Groups["sign"].Value;
        if (string.IsNullOrEmpty(sign) || sign == "+")
        {
            isPlus = true;
        }
        else if (sign == "-")
        {
            isPlus = false;
        }
        else
        {
            return false;
        }

        if (!int.TryParse(hoursPart, out var hours))
        {
            return false;
        }

        hours = isPlus ? hours : -hours;
        if (string.IsNullOrEmpty(minutesPart))
        {
            timeOffset = new TimeSpan(hours, 0, 0);
            return true;
        }

        if (!int.TryParse(minutesPart, out var minutes))
        {
            return false;
        }

        // Minutes take the hours' sign so the parts add up: "GMT-5:30" gives -5h plus -30m, i.e.
        // -05:30 rather than -04:30.
        minutes = isPlus ? minutes : -minutes;
        timeOffset = new TimeSpan(hours, minutes, 0);
        return true;
    }
}
