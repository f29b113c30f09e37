using System;
using System.Globalization;

namespace Kontur.Forms.Interoperability
{
    /// <summary>
    /// The conversions between document text and the value types of the rules, called from
    /// emitted code: numbers with a point or a comma, dates dd.MM.yyyy (or ISO), text in invariant
    /// culture. What does not convert gives null.
    /// </summary>
    public static class ValueConverters
    {
        public static string ToInvariantString(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case DateTime date:
                    return date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                case bool flag:
                    return flag ? "true" : "false";
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        public static decimal? ToNullableDecimal(string value) =>
            DecimalParser.TryParseDecimal(value, out var result) ? result : (decimal?) null;

        public static DateTime? ToNullableDate(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            return DateTime.TryParseExact(value.Trim(), new[] { "dd.MM.yyyy", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                ? date
                : (DateTime?) null;
        }

        public static bool? ToNullableBool(string value)
        {
            switch (value?.Trim().ToLowerInvariant())
            {
                case "true":
                case "1":
                    return true;
                case "false":
                case "0":
                    return false;
                default:
                    return null;
            }
        }
    }
}
