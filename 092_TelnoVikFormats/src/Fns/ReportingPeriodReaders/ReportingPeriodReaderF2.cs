/*
 * Reads the reporting period from three requisites. ПризПериодОтч gives the type (1 monthly, 2
 * quarterly, 3 annual), and НачПериодОтч and КонПериодОтч give the start and end dates in
 * dd.MM.yyyy. The first Read computes the period and a matching code and caches both; GetYear
 * takes the year of the cached period's start. The two dates become the period as they are, while
 * the code is set from them only when they fit the type's span.
 */
using System;
using System.Globalization;

using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public class ReportingPeriodReaderF2 : AbstractReportingPeriodReader
    {
        public override DatePeriod Read(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            // Parsing runs once; later calls return the cached period whatever reader is passed.
            if(!isPeriodParsed)
            {
                var периодТипСтр = reader.Read("ПризПериодОтч");
                var period = ReportingPeriodTypeFromInt(периодТипСтр);
                // For an unknown type the period stays null, the code keeps its default 99, and
                // the dates are never read.
                if(period != ReportingPeriodType.Undefined)
                {
                    var beginDate = ReadDate(reader, "НачПериодОтч");
                    var endDate = ReadDate(reader, "КонПериодОтч");
                    reportingPeriodCode = ConvertToReportingPeriodCode(периодТипСтр, beginDate, endDate);
                    parsedPeriod = new DatePeriod(beginDate, endDate);
                }
                isPeriodParsed = true;
            }
            return parsedPeriod;
        }

        public override int? GetYear(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var period = Read(reader, classificationSnapshot, gfv);
            return period == null ? default(int?) : period.Begin.Year;
        }

        /// <summary>
        /// Checks the dates against the type and yields a code, or 99 when they disagree. Monthly
        /// compares only the month numbers and returns the month. Quarterly needs exactly three
        /// months: for example, April 1 to June 30 gives 20 + 6/3 = 22. Annual needs exactly one
        /// year and gives 34.
        /// </summary>
        private static int ConvertToReportingPeriodCode(string призПериодОтч, DateTime начПериодОтч, DateTime конПериодОтч)
        {
            int period;
            if(!int.TryParse(призПериодОтч, out period))
                return 99;
            switch(period)
            {
            case 1:
                if(начПериодОтч.Month != конПериодОтч.Month)
                    return 99;
                return начПериодОтч.Month;
            case 2:
                if(начПериодОтч.AddMonths(3).AddDays(-1) != конПериодОтч)
                    return 99;
                return 20 + конПериодОтч.Month / 3;
            case 3:
                if(начПериодОтч.AddYears(1).AddDays(-1) != конПериодОтч)
                    return 99;
                return 34;
            default:
                return 99;
            }
        }

        private static DateTime ReadDate(IRequisitesReader reader, string requisiteName)
        {
            // ParseExact throws FormatException when the text doesn't match dd.MM.yyyy, and
            // ArgumentNullException when the requisite is absent.
            return DateTime.ParseExact(reader.Read(requisiteName), "dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        private static ReportingPeriodType ReportingPeriodTypeFromInt(string value)
        {
            int period;
            if(!int.TryParse(value, out period))
                return ReportingPeriodType.Undefined;
            switch(period)
            {
            case 1:
                return ReportingPeriodType.Monthly;
            case 2:
                return ReportingPeriodType.Quarterly;
            case 3:
                return ReportingPeriodType.Annual;
            default:
                return ReportingPeriodType.Undefined;
            }
        }

        private bool isPeriodParsed;
        private DatePeriod parsedPeriod;
    }
}
