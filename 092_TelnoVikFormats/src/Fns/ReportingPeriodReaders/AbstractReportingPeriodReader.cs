/*
 * Base for readers that work out a document's reporting period. Subclasses implement Read and
 * GetYear against an IRequisitesReader, and the readers here set the protected reportingPeriodCode
 * while doing so. PeriodCodeToDatePeriod turns that numeric code plus a year into a DatePeriod,
 * and CreateDatePeriodFrom builds the actual date range for a period type and number. The code
 * starts at 99, which maps to no period, and the year defaults to the current year at
 * construction.
 */
using System;

using Kontur.FormsClassification.Core;

namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public abstract class AbstractReportingPeriodReader
    {
        public abstract DatePeriod Read(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv);

        public abstract int? GetYear(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv);

        public int ReportingPeriodCode => reportingPeriodCode;

        public int ReportingYear => reportingYear;

        /// <summary>
        /// Maps reportingPeriodCode to a period in the given year, with several code ranges sharing
        /// a period kind through an offset. 1–12, 35–45, 57–67 and 71–82 are single months, and
        /// 21–24 and 25–28 are quarters 1–4. 17/18, 47/48, 51–53 and 91–94 are quarters counted
        /// cumulatively from January. Codes 20 and 99, and any code not listed, give null.
        /// </summary>
        protected DatePeriod PeriodCodeToDatePeriod(int year)
        {
            switch(reportingPeriodCode)
            {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                return CreateDatePeriodFrom(year, ReportingPeriodType.Monthly, reportingPeriodCode);
            // Code 13 is the first calendar quarter.
            case 13:
                return CreateDatePeriodFrom(year, ReportingPeriodType.Quarterly, 1);
            case 17:
            case 18:
                // 17 gives two cumulative quarters (January–June) and 18 gives three
                // (January–September).
                return CreateDatePeriodFrom(year, ReportingPeriodType.GrowingQuarterly, reportingPeriodCode - 15);
            case 20:
                // Code 20 has no date range.
                return null;
            case 21:
            case 22:
            case 23:
            case 24:
                return CreateDatePeriodFrom(year, ReportingPeriodType.Quarterly, reportingPeriodCode - 20);
            case 25:
            case 26:
            case 27:
            case 28:
                return CreateDatePeriodFrom(year, ReportingPeriodType.Quarterly, reportingPeriodCode - 24);
            case 14:
            case 31:
                return CreateDatePeriodFrom(year, ReportingPeriodType.Semiannual, 1);
            case 15:
            case 33:
                return CreateDatePeriodFrom(year, ReportingPeriodType.NineMonths);
            case 16:
            case 34:
            case 50:
            case 95:
            case 96:
                return CreateDatePeriodFrom(year, ReportingPeriodType.Annual);
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
                // 35 is January through 45 November; this range has no December code.
                return CreateDatePeriodFrom(year, ReportingPeriodType.Monthly, reportingPeriodCode - 34);
            case 46:
                // Twelve cumulative months from January, i.e. the whole year ending December 31.
                return CreateDatePeriodFrom(year, ReportingPeriodType.GrowingMonthly, 12);
            case 47:
            case 48:
                return CreateDatePeriodFrom(year, ReportingPeriodType.GrowingQuarterly, reportingPeriodCode - 45);
            case 51:
            case 52:
            case 53:
                // 51, 52 and 53 give one, two and three cumulative quarters.
                return CreateDatePeriodFrom(year, ReportingPeriodType.GrowingQuarterly, reportingPeriodCode - 50);
            case 54:
            case 55:
            case 56:
                // 54 is quarter 2, 55 quarter 3 and 56 quarter 4; this range has no first-quarter
                // code.
                return CreateDatePeriodFrom(year, ReportingPeriodType.Quarterly, reportingPeriodCode - 52);
            case 57:
            case 58:
            case 59:
            case 60:
            case 61:
            case 62:
            case 63:
            case 64:
            case 65:
            case 66:
            case 67:
                return CreateDatePeriodFrom(year, ReportingPeriodType.Monthly, reportingPeriodCode - 56);
            case 68:
                // 68 minus 56 is 12, so the range is January through December.
                return CreateDatePeriodFrom(year, ReportingPeriodType.GrowingMonthly, reportingPeriodCode - 56);
            case 71:
            case 72:
            case 73:
            case 74:
            case 75:
            case 76:
            case 77:
            case 78:
            case 79:
            case 80:
            case 81:
            case 82:
                return CreateDatePeriodFrom(year, ReportingPeriodType.Monthly, reportingPeriodCode - 70);
            case 90:
                return CreateDatePeriodFrom(year, ReportingPeriodType.Annual);
            case 91:
            case 92:
            case 93:
            case 94:
                // 91 gives one cumulative quarter and 94 gives four, covering the whole year.
                return CreateDatePeriodFrom(year, ReportingPeriodType.GrowingQuarterly, reportingPeriodCode - 90);
            case 99:
                return null;
            default:
                return null;
            }
        }

        /// <summary>
        /// For period types that take no number (annual, nine months); passes 1, which those cases
        /// ignore.
        /// </summary>
        protected static DatePeriod CreateDatePeriodFrom(int year, ReportingPeriodType reportingPeriodType)
        {
            return CreateDatePeriodFrom(year, reportingPeriodType, 1);
        }

        /// <summary>
        /// Finds the start of the period and adds its span in months to get the start of the next
        /// period. Example: Quarterly with periodNumber 3 starts on July 1 (3*(3-1)+1 = month 7)
        /// and the next period starts October 1. Growing types always start on January 1. A number
        /// that yields a month outside 1–12, such as Monthly 13 or Quarterly 5, throws from the
        /// DateTime constructor. Undefined and other unknown types return null.
        /// </summary>
        protected static DatePeriod CreateDatePeriodFrom(int year, ReportingPeriodType reportingPeriodType, int periodNumber)
        {
            DateTime begin;
            DateTime end;
            switch(reportingPeriodType)
            {
            case ReportingPeriodType.Annual:
                begin = new DateTime(year, 1, 1);
                end = new DateTime(year + 1, 1, 1);
                break;
            case ReportingPeriodType.NineMonths:
                begin = new DateTime(year, 1, 1);
                end = begin.AddMonths(9);
                break;
            case ReportingPeriodType.Semiannual:
                begin = new DateTime(year, (6 * (periodNumber - 1)) + 1, 1);
                end = begin.AddMonths(6);
                break;
            case ReportingPeriodType.Quarterly:
                begin = new DateTime(year, (3 * (periodNumber - 1)) + 1, 1);
                end = begin.AddMonths(3);
                break;
            case ReportingPeriodType.Monthly:
                begin = new DateTime(year, periodNumber, 1);
                end = begin.AddMonths(1);
                break;
            case ReportingPeriodType.GrowingMonthly:
                begin = new DateTime(year, 1, 1);
                end = begin.AddMonths(periodNumber);
                break;
            case ReportingPeriodType.GrowingQuarterly:
                begin = new DateTime(year, 1, 1);
                end = begin.AddMonths(periodNumber * 3);
                break;
            default:
                return null;
            }
            // Subtracting one day makes the end inclusive, so it is the last day of the period
            // rather than the first day of the next.
            return new DatePeriod(begin, end.AddDays(-1));
        }

        /// <summary>
        /// 99 means no known period; PeriodCodeToDatePeriod maps it to null.
        /// </summary>
        protected int reportingPeriodCode = 99;
        /// <summary>
        /// Evaluated when the instance is created. None of the readers here assign it, so
        /// ReportingYear reports the creation-time year.
        /// </summary>
        protected int reportingYear = DateTime.Now.Year;
    }
}
