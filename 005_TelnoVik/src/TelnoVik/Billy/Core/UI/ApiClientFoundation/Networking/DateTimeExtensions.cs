/*
 * Formats a date as year-month-day, then "T", then 24-hour time to whole seconds, with no fraction
 * and no zone.
 */
using System;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

internal static class DateTimeExtensions
{
    public static string Format(this DateTime dateTime) => dateTime.ToString(FormatString);
    public const string FormatString = "yyyy-MM-ddTHH:mm:ss";
}
