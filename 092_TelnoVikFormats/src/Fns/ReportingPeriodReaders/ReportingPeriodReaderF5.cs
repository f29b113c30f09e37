/*
 * Specialises the F4 reader for F5 documents by reading the period code from Документ@Период and
 * looking the year up from several requisites in turn. The GF number, derived from the
 * constructor's gfv, decides whether the calculation date may supply the year.
 */
using System;
using Forms.Core.Utilities.Extensions;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;

namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public class ReportingPeriodReaderF5 : ReportingPeriodReaderF4
    {
        /// <summary>
        /// Fixed at construction, so GetYear checks this GF rather than its own gfv argument.
        /// </summary>
        private readonly int gf;

        public ReportingPeriodReaderF5(int gfv)
        {
            gf = gfv.GetGF();
        }

        protected override string PeriodCodeAttributeName
        {
            get { return "Документ@Период"; }
        }

        public override int? GetYear(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var reportYear = reader.Read("Документ@ОтчетГод");
            // The first non-empty source wins; if it cannot be parsed, the result is null and
            // later sources are not tried.
            if (!string.IsNullOrEmpty(reportYear))
            {
                int result;
                if (!int.TryParse(reportYear, out result)) return null;
                return result;
            }

            var calculationDate = reader.Read("Документ@ДатаРасч");
            if (!string.IsNullOrEmpty(calculationDate))
            {
                // Only GF 109300 and 116000 take the year from ДатаРасч, as the text after the
                // sixth character; for example, day.month.year input yields the four-digit year.
                // Text of six characters or fewer gives null; other GFs fall through to the next
                // source.
                if (gf == 109300 || 
                    gf == 116000)
                {
                    int result;
                    if (!int.TryParse(calculationDate.Length > 6 ? calculationDate.Substring(6) : null, out result)) return null;
                    return result;
                }
            }

            var averageHeadcountDate = reader.Read("СодПерСвед@ДатаСредСпЧисл");
            if (!string.IsNullOrEmpty(averageHeadcountDate))
            {
                DateTime result;
                if (!DateTime.TryParse(averageHeadcountDate, CultureRu, System.Globalization.DateTimeStyles.None, out result)) return null;
                return result.Year;
            }

            var exemptionStartDate = reader.Read("УведПравОсв@ДатаНачОсв");
            if (!string.IsNullOrEmpty(exemptionStartDate))
            {
                DateTime result;
                if (!DateTime.TryParse(exemptionStartDate, CultureRu, System.Globalization.DateTimeStyles.None, out result)) return null;
                return result.Year;
            }
            
            return null;
        }
    }
}
