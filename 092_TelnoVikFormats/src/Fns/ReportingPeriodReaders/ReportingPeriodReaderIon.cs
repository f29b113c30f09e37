/*
 * Picks the reporting period of an information-service request from its ЗапрИнфУсл@КодЗапр query
 * code. Each code from 1 to 5 reads its own date or year requisites. An unknown code or a missing
 * requisite yields the unbounded MinValue–MaxValue period rather than null, and GetYear returns 0
 * for every document.
 */
using System;
using System.Globalization;
using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public class ReportingPeriodReaderIon : AbstractReportingPeriodReader
    {
        public override DatePeriod Read(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var queryCode = reader.Read("ЗапрИнфУсл@КодЗапр");
            switch (queryCode)
            {
                case "1":
                    {
                        var res = reader.Read("СпрРасБюд@НаДату");
                        // The break leads to the unbounded period at the end of the method.
                        if (res == null) break;
                        var onDatePeriod = ParseDateExact(res);
                        return new DatePeriod(onDatePeriod, onDatePeriod);
                    }
                case "2":
                    {
                        var res = reader.Read("ВыпОперРас@Год");
                        if (res == null) break;
                        int year;
                        // An unparsable year is left at 0, which falls into the unbounded period
                        // on the next line.
                        int.TryParse(res, out year);
                        if (year < 1 || year > 9999) return new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
                        return new DatePeriod(new DateTime(year, 1, 1), new DateTime(year, 12, 31));
                    }
                case "3":
                    {
                        var startDate = reader.Read("ПеречНалДекл@ДатаНач");
                        var endDate = reader.Read("ПеречНалДекл@ДатаКон");
                        if (startDate == null || endDate == null) break;
                        return new DatePeriod(ParseDateExact(startDate), ParseDateExact(endDate));
                    }
                case "4":
                    {
                        var res = reader.Read("АктСвер@НаДату");
                        var year = reader.Read("АктСвер@Год");
                        if (res == null || year == null) break;
                        // A date with fewer than three dot-separated parts gets the АктСвер@Год
                        // value appended, turning day.month into day.month.year.
                        var onDate = res.Split('.').Length == 3 ? ParseDateExact(res) : ParseDateExact(res + "." + year);
                        return new DatePeriod(onDate, onDate);
                    }
                case "5":
                    {
                        var res = reader.Read("СпрИспОбяз@НаДату");
                        if (res == null) break;
                        var onDatePeriod = ParseDateExact(res);
                        return new DatePeriod(onDatePeriod, onDatePeriod);
                    }
                default:
                    break;
            }

            return new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// Parses with the invariant culture; when parsing fails, the result is DateTime.MinValue,
        /// so malformed dates never throw.
        /// </summary>
        internal static DateTime ParseDateExact(string date)
        {
            DateTime result;
            DateTime.TryParseExact(date, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            return result;
        }

        public override int? GetYear(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            return 0;
        }
    }
}
