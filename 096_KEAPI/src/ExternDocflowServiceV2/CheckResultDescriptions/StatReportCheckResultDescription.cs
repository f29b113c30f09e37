/*
 * Check result detail for a statistics report: Gfv, period code, OKPO and OKUD as text, with
 * optional period dates.
 */
using System;

namespace KE.API.ExternDocflowServiceV2.CheckResultDescriptions
{
    public class StatReportCheckResultDescription : ICheckResultDescription
    {
        public string Gfv { get; set; }
        public DateTime? PeriodBegin { get; set; }
        public DateTime? PeriodEnd { get; set; }
        public string PeriodCode { get; set; }
        public string Okpo { get; set; }
        public string Okud { get; set; }
    }
}
