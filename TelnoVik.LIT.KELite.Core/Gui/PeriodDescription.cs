// TelnoVik.LIT.KELite.Core.Gui.PeriodDescriptors: a reporting period in the words the reports use for it.
using System;
using System.Globalization;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.Gui.PeriodDescriptors
{
    public static class PeriodDescription
    {
        private static readonly string[] monthNames =
            {"январь", "февраль", "март", "апрель", "май", "июнь", "июль", "август", "сентябрь", "октябрь", "ноябрь", "декабрь"};

        /// <summary>
        /// Whole months of one year in the words of the reports: "март 2024", "2 квартал 2024", "полугодие 2024",
        /// "9 месяцев 2024", "2024 год"; any other period as its dates. Empty for no period.
        /// </summary>
        public static string GetDescription(KELiteDatePeriod period)
        {
            if (period == null)
                return string.Empty;
            var begin = period.Begin.Date;
            var end = period.End.Date;
            var wholeMonths = begin.Day == 1 && end.AddDays(1).Day == 1 && begin.Year == end.Year && begin <= end;
            if (!wholeMonths)
                return period.ToString();
            var year = begin.Year.ToString(CultureInfo.InvariantCulture);
            var months = end.Month - begin.Month + 1;
            if (months == 1)
                return monthNames[begin.Month - 1] + " " + year;
            if (months == 3 && (begin.Month - 1) % 3 == 0)
                return ((begin.Month - 1) / 3 + 1) + " квартал " + year;
            if (begin.Month == 1)
            {
                switch (months)
                {
                case 6:
                    return "полугодие " + year;
                case 9:
                    return "9 месяцев " + year;
                case 12:
                    return year + " год";
                }
            }
            return monthNames[begin.Month - 1] + " - " + monthNames[end.Month - 1] + " " + year;
        }
    }
}
