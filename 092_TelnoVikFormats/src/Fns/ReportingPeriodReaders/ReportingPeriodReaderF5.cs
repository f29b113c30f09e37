using System;
using Forms.Core.Utilities.Extensions;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;

namespace TelnoVik.Formats.Fns.ReportingPeriodReaders
{
    public class ReportingPeriodReaderF5 : ReportingPeriodReaderF4
    {
        private readonly int gf;

        public ReportingPeriodReaderF5(int gfv)
        {
            gf = gfv.GetGF();
        }

        protected override string PeriodCodeAttributeName
        {
            get { return "Документ@Период"; }
        }

        /// <summary>
        /// Sources in priority order; the first non-empty one decides, and if it fails to parse the
        /// result is null without trying the rest.
        /// </summary>
        public override int? GetYear(IRequisitesReader reader, IClassificationSnapshot classificationSnapshot, int gfv)
        {
            var res1 = reader.Read("Документ@ОтчетГод");
            if (!string.IsNullOrEmpty(res1))
            {
                int result;
                if (!int.TryParse(res1, out result)) return null;
                return result;
            }

            var res2 = reader.Read("Документ@ДатаРасч");
            if (!string.IsNullOrEmpty(res2))
            {
                // For these two form groups the year is the text after the first six characters,
                // e.g. "31.12.2020" gives 2020. Other groups skip to the next source.
                if (gf == 109300 || 
                    gf == 116000)
                {
                    int result;
                    if (!int.TryParse(res2.Length > 6 ? res2.Substring(6) : null, out result)) return null;
                    return result;
                }
            }

            var res3 = reader.Read("СодПерСвед@ДатаСредСпЧисл");
            if (!string.IsNullOrEmpty(res3))
            {
                DateTime result;
                if (!DateTime.TryParse(res3, CultureRu, System.Globalization.DateTimeStyles.None, out result)) return null;
                return result.Year;
            }

            var res4 = reader.Read("УведПравОсв@ДатаНачОсв");
            if (!string.IsNullOrEmpty(res4))
            {
                DateTime result;
                if (!DateTime.TryParse(res4, CultureRu, System.Globalization.DateTimeStyles.None, out result)) return null;
                return result.Year;
            }
            
            return null;
        }
    }
}
