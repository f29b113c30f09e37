/*
 * Reads an F3 form's reporting period from the ПризПериодОтч, НомерПериодОтч and ГодПериодОтч
 * requisites. It turns the first two into a numeric period code stored in the inherited
 * reportingPeriodCode field, then converts that code and the year into a DatePeriod through the
 * base class.
 */
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using TelnoVik.Formats;

namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public class ReportingPeriodReaderF3 : AbstractReportingPeriodReader
    {
        public override DatePeriod Read(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var призПериодОтч = reader.Read("ПризПериодОтч");
            // A missing or unparsable year becomes 0, which keeps year.Value usable below.
            int? year = GetYear(reader, classificationSnapshot, gfv) ?? 0;
            int номерПериодОтч;
            // A missing or non-numeric period number defaults to 1.
            if (!int.TryParse(reader.Read("НомерПериодОтч"), out номерПериодОтч))
                номерПериодОтч = 1;
            reportingPeriodCode = ConvertToReportingPeriodCode(призПериодОтч, номерПериодОтч);
            // The code 99 means the requisites were not recognised. A yearly form with a positive
            // year still gets an annual period.
            if (reportingPeriodCode == 99 && year > 0 && classificationSnapshot.TitleResolver.GetFormTitleDescription(gfv).IsYearly)
                return CreateDatePeriodFrom(year.Value, ReportingPeriodType.Annual);
            return PeriodCodeToDatePeriod(year.Value);
        }

        public override int? GetYear(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            int result;
            if (!int.TryParse(reader.Read("ГодПериодОтч"), out result)) return null;
            return result;
        }

        /// <summary>
        /// For example, 1 with number 5 gives 5; 3 with number 2 gives 22; 6, 9 and 0 give 31, 33
        /// and 34. Out-of-range numbers and unknown flags give 99.
        /// </summary>
        private static int ConvertToReportingPeriodCode(string призПериодОтч, int periodNumber)
        {
            int pr;
            if (!int.TryParse(призПериодОтч, out pr))
                return 99;
            switch (pr)
            {
            case 1:
                return (periodNumber > 0 && periodNumber < 13) ? periodNumber : 99;
            case 3:
                return (periodNumber > 0 && periodNumber < 5) ? 20 + periodNumber : 99;
            case 6:
                return 31;
            case 9:
                return 33;
            case 0:
                return 34;
            default:
                return 99;
        }
        }
    }
}
