/*
 * Turns a pair of dates into a Russian label for a reporting period. The label is a month, a
 * quarter, a half-year, a cumulative run of months, or a whole year. The match uses only the day
 * and month of each date as "dd.MM" text. The year comes from the first date alone. Any pair that
 * no case matches falls back to a literal "период с … по …" range. A first date before 1995 yields
 * a fixed "undefined period" label.
 */
using System;
using Kontur.Forms.PropertiesCollector.Annotations;

namespace Kontur.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    [PropertiesCollectorPlugin("Kontur.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers.PeriodHelper, LegacyPropertiesCollectors")]
    public class PeriodHelper
    {
        /// <summary>
        /// Ticks are 100-nanosecond units counted from the start of year 1. Zero ticks gives year
        /// 1, which then takes the early return below.
        /// </summary>
        public static string PreparePeriod(long ticks1, long ticks2, bool includeYear = true)
        {
            return PreparePeriod(new DateTime(ticks1), new DateTime(ticks2), includeYear);
        }

        public static string PreparePeriod(DateTime value1, DateTime value2, bool includeYear = true)
        {
            // The year of value2 is never read, so a range that crosses a year boundary is
            // labelled with the starting year.
            var year = value1.Year;
            var dateMonth1 = value1.ToString("dd.MM");
            var dateMonth2 = value2.ToString("dd.MM");

            // This fallback stays when no case below sets a label. For example, 15.03 to 20.04
            // gives "за период с 15.03 по 20.04 <year> года".
            var period = $"период с {dateMonth1} по {dateMonth2}";

            // This check runs before any matching and ignores includeYear.
            if (year < 1995)
            {
                return $"за неопределенный период";
            }

            // Most month-start cases ignore the end date entirely, so 01.02 to 15.02 still reads
            // "февраль". The 01.01, 01.04, 01.07 and 01.10 cases look at the end date. If that end
            // date is not listed, they keep the fallback range text.
            switch (dateMonth1)
            {
                case "01.01":

                    switch (dateMonth2)
                    {
                        case "01.01":
                            period = "иной период";
                            break;
                        case "31.01":
                            period = "январь";
                            break;
                        // Both values are accepted so that February ends count in leap and
                        // non-leap years.
                        case "28.02":
                        case "29.02":
                            period = "2 месяца";
                            break;
                        case "31.03":
                            period = "I квартал";
                            break;
                        case "30.04":
                            period = "4 месяца";
                            break;
                        case "31.05":
                            period = "5 месяцев";
                            break;
                        case "30.06":
                            period = "первое полугодие";
                            break;
                        case "31.07":
                            period = "7 месяцев";
                            break;
                        case "31.08":
                            period = "8 месяцев";
                            break;
                        case "30.09":
                            period = "9 месяцев";
                            break;
                        case "31.10":
                            period = "10 месяцев";
                            break;
                        case "30.11":
                            period = "11 месяцев";
                            break;
                        // A whole year returns early in its own form: 01.01 to 31.12 gives "за
                        // <year> год", or "год" without the year. It does not use the "… года"
                        // pattern at the bottom.
                        case "30.12":
                        case "31.12":
                            return includeYear ? $"за {year} год" : "год";
                    }
                    break;

                case "01.02":
                    period = "февраль";
                    break;
                case "01.03":
                    period = "март";
                    break;

                case "01.04":
                    switch (dateMonth2)
                    {
                        case "30.04":
                            period = "апрель";
                            break;
                        case "30.06":
                            period = "II квартал";
                            break;
                    }
                    break;

                case "01.05":
                    period = "май";
                    break;
                case "01.06":
                    period = "июнь";
                    break;

                case "01.07":
                    switch (dateMonth2)
                    {
                        case "31.07":
                            period = "июль";
                            break;
                        case "30.09":
                            period = "III квартал";
                            break;
                    }
                    break;

                case "01.08":
                    period = "август";
                    break;
                case "01.09":
                    period = "сентябрь";
                    break;

                case "01.10":
                    switch (dateMonth2)
                    {
                        case "31.10":
                            period = "октябрь";
                            break;
                        case "31.12":
                            period = "IV квартал";
                            break;
                    }
                    break;

                case "01.11":
                    period = "ноябрь";
                    break;
                case "01.12":
                    period = "декабрь";
                    break;
            }

            // For example, 01.04 to 30.06 gives "за II квартал <year> года", or just "II квартал"
            // when includeYear is false.
            return includeYear ? $"за {period} {year} года" : $"{period}";
        }
    }
}
