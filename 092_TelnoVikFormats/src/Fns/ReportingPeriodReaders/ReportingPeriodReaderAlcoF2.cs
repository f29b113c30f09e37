/*
 * Derives the reporting period entirely from the ИдДок requisite, a 33-character identifier whose
 * last 12 characters are digits. Characters 21–24 hold the year, character 25 the period type (1
 * monthly, 2 quarterly), and 26–27 the period number. The identifier is read and validated once
 * and cached, so GetYear and Read share the same parse.
 */
using System.Text.RegularExpressions;

using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public class ReportingPeriodReaderAlcoF2 : AbstractReportingPeriodReader
    {
        public override DatePeriod Read(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var idDok = GetIdDoc(reader);
            if(idDok == null)
                return null;
            var year = GetYear(reader, classificationSnapshot, gfv);
            if(!year.HasValue)
                return null;
            // Only 1 and 2 are recognised. Any other digit gives Undefined, for which
            // CreateDatePeriodFrom returns null and the code becomes 99.
            var period = ReportingPeriodFromInt(int.Parse(idDok.Substring(25, 1)));
            var periodNumber = int.Parse(idDok.Substring(26, 2));
            reportingPeriodCode = ConvertToReportingPeriodCode(period, periodNumber);
            // An out-of-range number, such as month 00 or quarter 05, throws from the DateTime
            // constructor.
            return CreateDatePeriodFrom(year.Value, period, periodNumber);
        }

        private string GetIdDoc(IRequisitesReader reader)
        {
            if(!isIdDocParsed)
            {
                var idDok = reader.Read("ИдДок");
                // A missing, empty or malformed ИдДок is remembered as null, so later calls don't
                // read the requisite again.
                parsedIdDoc = !string.IsNullOrEmpty(idDok) && Regex.IsMatch(idDok, @"^.{21}\d{12}$") ? idDok : null;
                isIdDocParsed = true;
            }
            return parsedIdDoc;
        }

        public override int? GetYear(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var idDok = GetIdDoc(reader);
            return idDok != null ? int.Parse(idDok.Substring(21, 4)) : default(int?);
        }

        /// <summary>
        /// Produces codes that PeriodCodeToDatePeriod understands: month n gives n, and quarter n
        /// gives 20 + n (quarter 3 gives 23).
        /// </summary>
        private static int ConvertToReportingPeriodCode(ReportingPeriodType periodType, int periodNumber)
        {
            switch(periodType)
            {
            case ReportingPeriodType.Monthly:
                return periodNumber;
            case ReportingPeriodType.Quarterly:
                return 20 + periodNumber;
            default:
                return 99;
            }
        }

        private static ReportingPeriodType ReportingPeriodFromInt(int value)
        {
            switch(value)
            {
            case 1:
                return ReportingPeriodType.Monthly;
            case 2:
                return ReportingPeriodType.Quarterly;
            default:
                return ReportingPeriodType.Undefined;
            }
        }

        private bool isIdDocParsed;
        private string parsedIdDoc;
    }
}
