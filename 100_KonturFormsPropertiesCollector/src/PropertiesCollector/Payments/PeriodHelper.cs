/*
 * Turns a date range, given as two DateTime tick counts, into a Russian period label. The start's
 * day and month pick a branch, and for some starts the end's day and month refine it. Whole
 * months, quarters, the half-year, month counts from January and the full year get names. Any
 * unmatched pair keeps the generic 'период с dd.MM по dd.MM' text. The year comes from the start
 * date only, and starts before 1995 get a fixed undetermined-period label.
 */
using System;

namespace PropertiesCollector.Payments
{
    internal static class PeriodHelper
    {               
        /// <summary>
        /// new DateTime throws for tick values outside the DateTime range.
        /// </summary>
        public static string PreparePeriod(long ticks1, long ticks2, bool includeYear = true)
        {
            return PreparePeriod(new DateTime(ticks1), new DateTime(ticks2), includeYear);
        }

        private static string PreparePeriod(DateTime value1, DateTime value2, bool includeYear = true)
        {
            // Only the start's year is used, so an end in another year is not reflected in the
            // label.
            var year = value1.Year;
            // Dates are matched as 'dd.MM' strings, so the year of either date plays no part in
            // choosing the label.
            var period1 = value1.ToString("dd.MM");
            var period2 = value2.ToString("dd.MM");
            var s = "период с " + period1 + " по " + period2;
            // Starts before 1995 return early with a label that carries no year.
            if (year >= 1995)
            {
                switch (period1)
                {
                    // From 01.01 the end gives a cumulative label. For example, 01.01 to 31.03
                    // gives 'I квартал' and 01.01 to 31.05 gives '5 месяцев'. An end of 01.01
                    // gives 'иной период'.
                    case "01.01":
                        switch (period2)
                        {
                            case "01.01":
                                s = "иной период";
                                break;
                            case "31.01":
                                s = "январь";
                                break;
                            case "28.02":
                            // Both 28.02 and 29.02 are matched, so leap and common years get the
                            // same label.
                            case "29.02":
                                s = "2 месяца";
                                break;
                            case "31.03":
                                s = "I квартал";
                                break;
                            case "30.04":
                                s = "4 месяца";
                                break;
                            case "31.05":
                                s = "5 месяцев";
                                break;
                            case "30.06":
                                s = "первое полугодие";
                                break;
                            case "31.07":
                                s = "7 месяцев";
                                break;
                            case "31.08":
                                s = "8 месяцев";
                                break;
                            case "30.09":
                                s = "9 месяцев";
                                break;
                            case "31.10":
                                s = "10 месяцев";
                                break;
                            case "30.11":
                                s = "11 месяцев";
                                break;
                            case "30.12":
                            case "31.12":
                                // The full year returns directly and skips the common ending
                                // below: for year Y this yields 'за Y год', or just 'год' without
                                // the year.
                                return includeYear ? $"за {year} год" : "год";
                        }

                        break;
                    // Starts on the first of a month outside a quarter boundary get that month's
                    // name whatever the end is, so 01.02 to 31.03 is still 'февраль'.
                    case "01.02":
                        s = "февраль";
                        break;
                    case "01.03":
                        s = "март";
                        break;
                    case "01.04":
                        // Starts that open a later quarter check the end: one month gives the
                        // month name, three months give the quarter, and any other end keeps the
                        // generic text. The 01.07 and 01.10 branches follow the same pattern.
                        switch (period2)
                        {
                            case "30.04":
                                s = "апрель";
                                break;
                            case "30.06":
                                s = "II квартал";
                                break;
                        }

                        break;
                    case "01.05":
                        s = "май";
                        break;
                    case "01.06":
                        s = "июнь";
                        break;
                    case "01.07":
                        switch (period2)
                        {
                            case "31.07":
                                s = "июль";
                                break;
                            case "30.09":
                                s = "III квартал";
                                break;
                        }

                        break;
                    case "01.08":
                        s = "август";
                        break;
                    case "01.09":
                        s = "сентябрь";
                        break;
                    case "01.10":
                        switch (period2)
                        {
                            case "31.10":
                                s = "октябрь";
                                break;
                            case "31.12":
                                s = "IV квартал";
                                break;
                        }

                        break;
                    case "01.11":
                        s = "ноябрь";
                        break;
                    case "01.12":
                        s = "декабрь";
                        break;
                }
            }
            else
            {
                return "за неопределенный период";
            }

            // The common ending: with includeYear, s becomes 'за <s> <year> года', for example 'за
            // I квартал Y года'; without it, s is returned alone.
            return includeYear ? $"за {s} {year} года" : s;
        }
    }
}
