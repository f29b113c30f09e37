using System.Collections.Generic;
using System.Linq;

namespace Backyard.Extensions;

/// <summary>
/// Class with specified <see cref="DateTime"/> extensions.
/// </summary>
public static class DateTimeExtensions
{
    /// <summary>
    /// Checks if provided <see cref="DateTime"/> contains time. 
    /// </summary>
    /// <param name="dateTime"> Provided <see cref="DateTime"/>. </param>
    /// <returns> True - contains, false - does not. </returns>
    public static bool ContainsTime(this DateTime dateTime)
        => dateTime.Ticks % TimeSpan.TicksPerDay > 0;
}

/// <summary>
/// Dates run from "from" toward "to". When from is later than to, they come in descending order.
/// </summary>
public static class DateTimeHelper
{
    /// <summary>
    /// Returns non-contains-time <see cref="DateTime"/> segment.
    /// </summary>
    /// <param name="from"> Start date. </param>
    /// <param name="to"> End date. </param>
    /// <returns> All dates in provided segment except time containing dates. </returns>
    public static IEnumerable<DateTime> GetDatesSegment(DateTime from, DateTime to)
        => GetDatesRightHalfOpenInterval(from, to).Append(to);

    /// <summary>
    /// Returns non-contains-time <see cref="DateOnly"/> segment.
    /// </summary>
    /// <param name="from"> Start date. </param>
    /// <param name="to"> End date. </param>
    /// <returns> All dates in provided segment except time containing dates. </returns>
    public static IEnumerable<DateOnly> GetDatesSegment(DateOnly from, DateOnly to)
        => GetDatesRightHalfOpenInterval(from, to).Append(to);

    /// <summary>
    /// Returns non-contains-time <see cref="DateTime"/> segment right half-open interval.
    /// </summary>
    /// <param name="from"> Start date. </param>
    /// <param name="to"> End date. </param>
    /// <returns> All dates in provided segment except time containing dates and end date. </returns>
    public static IEnumerable<DateTime> GetDatesRightHalfOpenInterval(DateTime from, DateTime to)
    {
        // This check runs when the method is called, not when the sequence is enumerated, because
        // the method is not an iterator.
        if (from.ContainsTime() || to.ContainsTime())
            throw new ArgumentException($"Arguments {nameof(from)}: {from} and {nameof(to)}: {to} should not contain time");

        // "to" itself is excluded. When from equals to, the sequence is empty, and GetDatesSegment
        // then yields just that one date.
        return from <= to
            ? Enumerable.Range(0, (to - from).Days).Select(i => from.AddDays(i))
            : Enumerable.Range(0, (from - to).Days).Select(i => from.AddDays(-i));
    }

    /// <summary>
    /// Returns non-contains-time <see cref="DateOnly"/> segment right half-open interval.
    /// </summary>
    /// <param name="from"> Start date. </param>
    /// <param name="to"> End date. </param>
    /// <returns> All dates in provided segment except time containing dates and end date. </returns>
    public static IEnumerable<DateOnly> GetDatesRightHalfOpenInterval(DateOnly from, DateOnly to)
        => from <= to
            ? Enumerable.Range(0, to.DayNumber - from.DayNumber).Select(from.AddDays)
            : Enumerable.Range(0, from.DayNumber- to.DayNumber).Select(i => from.AddDays(-i));

    /// <summary>
    /// "To" is midnight at the start of the last day, not the end of that day. For 2024 and month
    /// 2, the bounds are Feb 1 00:00 and Feb 29 00:00. Invalid month values throw from the DateTime
    /// constructor.
    /// </summary>
    public static (DateTime From, DateTime To) GetMonthBounds(int year, int month)
    {
        var from = new DateTime(year, month, 1);
        var to = new DateTime(year, month, DateTime.DaysInMonth(year, month));

        return (from, to);
    }
}
