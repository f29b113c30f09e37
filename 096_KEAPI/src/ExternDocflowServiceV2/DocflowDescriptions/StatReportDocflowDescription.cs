/*
 * Docflow description for a statistics report, with Gfv and period code as integers and
 * non-nullable dates, so unset dates stay DateTime.MinValue.
 */
using System;

namespace KE.API.ExternDocflowServiceV2.DocflowDescriptions
{
    public class StatReportDocflowDescription : IDocflowDescription
    {
        public int Gfv { get; set; }
        public DateTime PeriodBegin { get; set; }
        public DateTime PeriodEnd { get; set; }
        public int PeriodCode { get; set; }
        public string Recipient { get; set; }
        public string Okud { get; set; }
    }
}
