/*
 * Reader for a form that carries only a year. It reuses ReportingPeriodReaderF4 with the year
 * attribute СвРекв@ОтчетГод, no period-code attribute, and a fixed code of 34, which maps to
 * Annual.
 */
namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public class ReportingPeriodReader2Ndfl : ReportingPeriodReaderF4
    {
        public ReportingPeriodReader2Ndfl()
        {
            reportingPeriodCode = 34;
        }

        protected override string YearAttributeName => "СвРекв@ОтчетГод";

        protected override string PeriodCodeAttributeName => null;
    }
}
