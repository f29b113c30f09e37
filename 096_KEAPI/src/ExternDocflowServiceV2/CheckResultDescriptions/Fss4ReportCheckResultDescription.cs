/*
 * Check result detail for an FSS 4 report: Gfv as text and optional period dates.
 */
using System;

namespace KE.API.ExternDocflowServiceV2.CheckResultDescriptions
{
    public class Fss4ReportCheckResultDescription : ICheckResultDescription
    {
        public string Gfv { get; set; }
        public DateTime? PeriodBegin { get; set; }
        public DateTime? PeriodEnd { get; set; }
    }
}
