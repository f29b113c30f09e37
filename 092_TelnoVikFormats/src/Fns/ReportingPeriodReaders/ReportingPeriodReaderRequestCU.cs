/*
 * Derives a request's period from its ДатаПрин date. The date is parsed once per instance, and the
 * date, its month as period code and its year are cached in fields shared by Read and GetYear.
 */
using System;
using System.Globalization;
using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public class ReportingPeriodReaderRequestCU : AbstractReportingPeriodReader
    {
        private DateTime? date;

        /// <summary>
        /// Set even when parsing fails, so a failed parse is not retried and later calls with
        /// another reader reuse the cached result.
        /// </summary>
        private bool parsed;

        public override DatePeriod Read(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var periodCodesHelper = classificationSnapshot.PeriodCodesHelper;
            GetDate(reader);
            if (date.HasValue)
                return new DatePeriod(
                    periodCodesHelper.BuildDatePeriod(gfv, date.Value));
            return null;
        }

        public override int? GetYear(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            GetDate(reader);

            // When ДатаПрин did not parse, this is whatever year the base class already held.
            return reportingYear;
        }

        private void GetDate(IRequisitesReader reader)
        {
            if (parsed)
                return;
            DateTime result;
            if (DateTime.TryParseExact(reader.Read("ДатаПрин"), "dd.MM.yyyy", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out result))
            {
                date = result;
                reportingPeriodCode = result.Month;
                reportingYear = result.Year;
            }
            parsed = true;
        }
    }
}
