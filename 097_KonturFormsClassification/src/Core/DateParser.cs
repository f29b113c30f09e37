/*
 * Parses a date in day.month.year form first, then in year-month-day form, using the current
 * culture's format info. When both patterns fail it returns false, and dateTime holds DateTime's
 * default.
 */
using System;
using System.Globalization;

namespace Kontur.FormsClassification.Core
{
    public  static class DateParser
    {
        public static bool TryParse(string str, out DateTime dateTime)
        {
            if (DateTime.TryParseExact(str, "dd.MM.yyyy", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None,
                    out dateTime)) return true;
            if (DateTime.TryParseExact(str, "yyyy-MM-dd", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None,
                    out dateTime))
                return true;
            return false;
        }
    }
}
