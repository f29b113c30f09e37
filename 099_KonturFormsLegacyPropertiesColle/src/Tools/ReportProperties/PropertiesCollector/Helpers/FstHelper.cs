/*
 * Implements Helper for a format whose period is a month number, where 0 or an absent value stands
 * for the whole year. ParseIdFile only checks that the identifier has the expected shape and then
 * reuses it as the file name. Only GetFormatCode reads the snapshot, and both PreparePeriod
 * overloads throw NotSupportedException.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    internal class FstHelper : Helper
    {
        private readonly IClassificationSnapshot classificationSnapshot;

        public FstHelper(IClassificationSnapshot classificationSnapshot)
        {
            this.classificationSnapshot = classificationSnapshot;
        }

        /// <summary>
        /// idPol is always set to the fixed code, even for null or non-matching input.
        /// correctFileName becomes idFile plus .xml only when the pattern is found.
        /// </summary>
        public static void ParseIdFile(string idFile, out string idPol, out string correctFileName)
        {
            correctFileName = null;
            idPol = "77FST";
            if (idFile == null)
                return;
            // The pattern is unanchored, so a match anywhere in idFile is enough: two segments
            // without underscores, then 19 or 12 digits, 8 digits and 1 to 36 further characters,
            // all joined by underscores.
            Match match = Regex.Match(idFile, @"[^_]+_[^_]+_(?<senderId>\d{19}|\d{12})_(\d{8})_(.{1,36})");
            if (match.Success)
            {
                correctFileName = idFile + ".xml";
            }
        }

        /// <summary>
        /// Month 5 of 2023 reads 'месяц 5, год 2023'. The month text is copied as given, and null
        /// or '0' drops that part.
        /// </summary>
        public override string BuildPeriodDescription(string годПериодОтч, string периодОтч)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (периодОтч != null && периодОтч != "0")
            {
                stringBuilder.AppendFormat("месяц {0}, ", периодОтч);
            }
            if (годПериодОтч != null)
            {
                stringBuilder.AppendFormat("год {0}", годПериодОтч);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// A missing or '0' period gives the whole year and periodCode 0. A month from 1 to 12
        /// gives that month with periodCode left at -1; for example, 2 in 2024 yields 1 to 29
        /// February. Any other period, or a bad year, gives DateTime.MinValue for both dates.
        /// </summary>
        public override void InitPeriods(string годПериодОтч, string периодОтч, out DateTime begin, out DateTime end, out int periodCode)
        {
            end = (begin = DateTime.MinValue);
            periodCode = -1;
            if (!int.TryParse(годПериодОтч, out int year) || year > 9999 || year < 0)
            {
                return;
            }
            DateTime dateTime;
            end = (dateTime = new DateTime(year, 1, 1));
            begin = dateTime;
            if (!string.IsNullOrEmpty(периодОтч))
            {
                if (периодОтч != "0")
                {
                    if (!int.TryParse(периодОтч, out int month) || month > 12 || month < 1)
                    {
                        end = (begin = DateTime.MinValue);
                        return;
                    }
                    begin = new DateTime(year, month, 1);
                    dateTime = begin.AddMonths(1);
                    end = dateTime.AddDays(-1.0);
                }
                else
                {
                    dateTime = begin.AddYears(1);
                    end = dateTime.AddDays(-1.0);
                    periodCode = 0;
                }
            }
            else
            {
                dateTime = begin.AddYears(1);
                end = dateTime.AddDays(-1.0);
                periodCode = 0;
            }
        }

        public override string PreparePeriod(DateTime value1, DateTime value2, bool includeYear = true)
        {
            throw new NotSupportedException();
        }

        public override string PreparePeriod(long ticks1, long ticks2, bool includeYear = true)
        {
            throw new NotSupportedException();
        }

        public override string GetFormatCode(int gfv)
        {
            return classificationSnapshot.Classification.GetForm(gfv).Properties["КФО"];
        }
    }
}
