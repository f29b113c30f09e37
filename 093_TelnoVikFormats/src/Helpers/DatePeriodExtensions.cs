/*
 * Passes a date period through only when it is non-null and IsValid finds its Begin year above
 * DateTime.MinValue's year and its End year below DateTime.MaxValue's year; otherwise returns
 * null.
 */
using System;

using TelnoVik.Formats;

namespace TelnoVik.Formats.Helpers
{
    public static class DatePeriodExtensions
    {
        public static DatePeriod GetValidOrNull(this DatePeriod datePeriod)
        {
            if (datePeriod == null)
                return null;

            if (!IsValid(datePeriod))
                return null;

            return datePeriod;
        }

        public static bool IsValid(this DatePeriod datePeriod)
        {
            // Dereferences the period directly, so a null period throws here; GetValidOrNull
            // checks for null first.
            return datePeriod.Begin.Year > DateTime.MinValue.Year && datePeriod.End.Year < DateTime.MaxValue.Year;
        }
    }
}
