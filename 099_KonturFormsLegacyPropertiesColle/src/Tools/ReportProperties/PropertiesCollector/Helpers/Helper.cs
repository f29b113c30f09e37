/*
 * Contract shared by FssHelper and FstHelper: a readable period description, a date range with a
 * period code built from year and period strings, a format code looked up by gfv, and two
 * period-formatting overloads.
 */
using System;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    public abstract class Helper
    {
        public abstract string BuildPeriodDescription(string годПериодОтч, string периодОтч);

        public abstract string GetFormatCode(int gfv);

        public abstract void InitPeriods(string годПериодОтч, string периодОтч, out DateTime begin, out DateTime end, out int periodCode);

        public abstract string PreparePeriod(DateTime value1, DateTime value2, bool includeYear = true);

        public abstract string PreparePeriod(long ticks1, long ticks2, bool includeYear = true);
    }
}
