/*
 * Implements Helper for a format whose reporting period is a count of months from the start of the
 * year, written as 3, 6, 9 or 12. NormalizeQuart cuts period strings to their last two characters
 * with zero padding. As a result, the file name, the description and the date range treat '3' and
 * '03' alike. Only GetFormatCode reads the snapshot, and both PreparePeriod overloads throw
 * instead of formatting.
 */
using System;
using System.Text;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    internal class FssHelper : Helper
    {
        private readonly IClassificationSnapshot classificationSnapshot;

        public FssHelper(IClassificationSnapshot classificationSnapshot)
        {
            this.classificationSnapshot = classificationSnapshot;
        }

        /// <summary>
        /// For registration number R, year 2023 and quart 3, the name is R_2023_03.xml. A null or
        /// empty quart leaves nothing between the last underscore and the extension.
        /// </summary>
        public static string BuildCorrectFileName(string regNum, string year, string quart)
        {
            return regNum + "_" + year + "_" + NormalizeQuart(quart) + ".xml";
        }

        /// <summary>
        /// Pads to two characters with zeros and keeps the last two: '3' becomes '03' and '003'
        /// becomes '03'. Null and empty strings are returned unchanged.
        /// </summary>
        private static string NormalizeQuart(string quart)
        {
            if (string.IsNullOrEmpty(quart))
                return quart;
            quart = quart.PadLeft(2, '0');
            return quart.Substring(quart.Length - 2);
        }

        /// <summary>
        /// Periods '03', '06' and '09' add a prefix before 'год 2023'. '12' and any other value add
        /// none, so a full year reads only 'год 2023'.
        /// </summary>
        public override string BuildPeriodDescription(string годПериодОтч, string периодОтч)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (периодОтч != null)
            {
                switch (NormalizeQuart(периодОтч))
                {
                    case "03":
                        stringBuilder.AppendFormat("первый квартал, ", Array.Empty<object>());
                        break;
                    case "06":
                        stringBuilder.AppendFormat("полугодие, ", Array.Empty<object>());
                        break;
                    case "09":
                        stringBuilder.AppendFormat("9 месяцев, ", Array.Empty<object>());
                        break;
                }
            }
            if (годПериодОтч != null)
            {
                stringBuilder.AppendFormat("год {0}", годПериодОтч);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// periodCode is the month count 3, 6, 9 or 12, and the dates run from 1 January to the
        /// last day of that span. An unparseable or out-of-range year, an empty period or any other
        /// period value gives DateTime.MinValue for both dates and -1.
        /// </summary>
        public override void InitPeriods(string годПериодОтч, string периодОтч, out DateTime begin, out DateTime end, out int periodCode)
        {
            DateTime dateTime;
            if (!int.TryParse(годПериодОтч, out int year) || year > 9999 || year < 0)
            {
                end = (dateTime = DateTime.MinValue);
                begin = dateTime;
                periodCode = -1;
                return;
            }
            if (string.IsNullOrEmpty(периодОтч))
            {
                begin = DateTime.MinValue;
                end = DateTime.MinValue;
                periodCode = -1;
                return;
            }
            switch (NormalizeQuart(периодОтч))
            {
                case "03":
                begin = new DateTime(year, 1, 1);
                dateTime = begin.AddMonths(3);
                end = dateTime.AddDays(-1.0);
                periodCode = 3;
                return;
                case "06":
                begin = new DateTime(year, 1, 1);
                dateTime = begin.AddMonths(6);
                end = dateTime.AddDays(-1.0);
                periodCode = 6;
                return;
                case "09":
                begin = new DateTime(year, 1, 1);
                dateTime = begin.AddMonths(9);
                end = dateTime.AddDays(-1.0);
                periodCode = 9;
                return;
                case "12":
                begin = new DateTime(year, 1, 1);
                dateTime = begin.AddYears(1);
                end = dateTime.AddDays(-1.0);
                periodCode = 12;
                return;
            }
            end = (dateTime = DateTime.MinValue);
            begin = dateTime;
            periodCode = -1;
        }

        /// <summary>
        /// Both PreparePeriod overloads throw NotSupportedException, so callers must not ask this
        /// helper for formatted periods.
        /// </summary>
        public override string PreparePeriod(DateTime value1, DateTime value2, bool includeYear = true)
        {
            throw new NotSupportedException();
        }

        public override string PreparePeriod(long ticks1, long ticks2, bool includeYear = true)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the F4FORM_version property of the form for gfv from the classification snapshot.
        /// </summary>
        public override string GetFormatCode(int gfv)
        {
            return classificationSnapshot.Classification.GetForm(gfv).Properties["F4FORM_version"];
        }
    }
}
