/*
 * Derives the reporting period of an F4 document by trying sources in order. It first looks for a
 * single date located through the format properties, then an explicit begin/end date pair, and
 * finally a year plus a period code read from an attribute. Read leaves the inherited
 * reportingYear and reportingPeriodCode fields updated as a side effect. Subclasses redirect the
 * year and period-code attributes through the virtual name properties and may replace GetYear.
 */
using System;
using System.Globalization;
using System.Linq;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using Forms.Core.Utilities.Extensions;
using Kontur.FormsClassification.FormatsProperties;
using TelnoVik.Formats;

namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public class ReportingPeriodReaderF4 : AbstractReportingPeriodReader
    {
        /// <summary>
        /// Russian culture used when parsing free-form dates in GetYear and GetYearAndPeriodSsch.
        /// </summary>
        protected static readonly CultureInfo CultureRu = new CultureInfo("ru-RU");

        protected virtual string YearAttributeName
        {
            get { return "ОписПерСвед@ГодПериодОтч"; }
        }

        protected virtual string PeriodCodeAttributeName
        {
            get { return "ОписПерСвед@ПериодОтч"; }
        }

        public override DatePeriod Read(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var periodCodesHelper = classificationSnapshot.PeriodCodesHelper;
            var year = GetYear(reader, classificationSnapshot, gfv);
            // Keeps the previously stored year when no year is found.
            reportingYear = year ?? reportingYear;
            // A null attribute name skips every lookup and goes straight to the year path with the
            // current reportingPeriodCode.
            if (PeriodCodeAttributeName != null)
            {
                // GF 104300 reads its period code from Налог@ПериодОтч instead of the configured
                // attribute.
                var period = reader.Read(gfv.GetGF() == 104300 ? "Налог@ПериодОтч" : PeriodCodeAttributeName);
                var date = reader.Read(GetDatePath(classificationSnapshot, gfv));
                var beginPeriodPath = reader.Read(GetBeginPeriodPath(classificationSnapshot, gfv));
                var endPeriodPath   = reader.Read(GetEndPeriodPath(classificationSnapshot, gfv));
                // For gfv 100501, both year and period are recomputed from ДатаСредСпЧисл,
                // possibly to null, overriding the values read above.
                if (gfv == 100501)
                {
                    GetYearAndPeriodSsch(reader, out year, out period);
                    reportingYear = year ?? reportingYear;
                }
                DateTime dt;
                // A single document date takes precedence and is expanded by the period-codes
                // helper; it must be exactly two-digit day, two-digit month and four-digit year,
                // separated by dots.
                if (!string.IsNullOrEmpty(date) && DateTime.TryParseExact(date, "dd.MM.yyyy", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out dt))
                    return new DatePeriod(periodCodesHelper.BuildDatePeriod(gfv, dt));
                DateTime beginDate, endDate;
                if (!string.IsNullOrEmpty(beginPeriodPath) && !string.IsNullOrEmpty(endPeriodPath) && 
                    DateTime.TryParseExact(beginPeriodPath, "dd.MM.yyyy", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out beginDate) &&
                    DateTime.TryParseExact(endPeriodPath, "dd.MM.yyyy", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out endDate))
                    return new DatePeriod(beginDate, endDate);
                // A missing period code sets code 34. With no year the method falls through and
                // returns null.
                if (period == null)
                {
                    reportingPeriodCode = 34;
                    if (year != null)
                        return new DatePeriod(periodCodesHelper.BuildDatePeriod(gfv, year.Value, null));
                }
                else
                {
                    // A one-character code is rejected, so "3" returns null while "03" gives code
                    // 3; longer non-numeric codes become 0.
                    if (period.Length < 2)
                    {
                        return null;
                    }
                    int result;
                    reportingPeriodCode = int.TryParse(period, out result) ? result : 0;
                }
            }
            if (year == null) return null;
            return new DatePeriod(periodCodesHelper.BuildDatePeriod(gfv, year.Value, reportingPeriodCode));
        }

        protected string GetDatePath(IClassificationSnapshot classificationSnapshot, int gfv)
        {
            return GetAttributePropertyPath(classificationSnapshot.FormatProperties.GetPropertyPath(gfv, PropertyEnum.DocPeriodAccounting));
        }

        protected string GetBeginPeriodPath(IClassificationSnapshot classificationSnapshot, int gfv)
        {
            return GetAttributePropertyPath(classificationSnapshot.FormatProperties.GetPropertyPath(gfv, "beginDate"));
        }

        protected string GetEndPeriodPath(IClassificationSnapshot classificationSnapshot, int gfv)
        {
            return GetAttributePropertyPath(classificationSnapshot.FormatProperties.GetPropertyPath(gfv, "endDate"));
        }
        
        private string GetAttributePropertyPath(string fullAttributePath)
        {
            return(fullAttributePath ?? string.Empty).Split('/').LastOrDefault().TrimStart('@');
        }

        /// <summary>
        /// A present but non-numeric year attribute returns null at once, without falling back to
        /// the exemption start date.
        /// </summary>
        public override int? GetYear(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var yearValue = reader.Read(YearAttributeName);
            if (!string.IsNullOrEmpty(yearValue))
            {
                int result;
                if (!int.TryParse(yearValue, out result)) return null;
                return result;
            }
            var exemptionStartDate = reader.Read("УведПравОсв@ДатаНачОсв");
            if (!string.IsNullOrEmpty(exemptionStartDate))
            {
                DateTime result;
                if (!DateTime.TryParse(exemptionStartDate, CultureRu, DateTimeStyles.None, out result)) return null;
                return result.Year;
            }
            return null;
        }

        /// <summary>
        /// A date whose year is 1, such as the default DateTime, is ignored. A date in April gives
        /// period "03" and that year; a January date gives the previous year and no period.
        /// </summary>
        private static void GetYearAndPeriodSsch(IRequisitesReader reader, out int? year, out string period)
        {
            year = null; period = null; DateTime date;
            if(DateTime.TryParse(reader.Read("ДатаСредСпЧисл"), CultureRu, DateTimeStyles.None, out date) && 
               date.Year != 1)
            {
                if(date.Month == 1)
                {
                    year = date.Year - 1;
                }
                else
                {
                    period = (date.Month-1).ToString("00");
                    year = date.Year;
                }
            }
        }
    }
}
