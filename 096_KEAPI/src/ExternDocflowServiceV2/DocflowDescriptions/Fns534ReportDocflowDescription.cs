/*
 * Docflow description for an FNS 534 report. It holds integer Gfv, period code and correction
 * number, non-nullable period dates, recipients and payer INN.
 */
using System;

namespace KE.API.ExternDocflowServiceV2.DocflowDescriptions
{
    public class Fns534ReportDocflowDescription : IDocflowDescription
    {
        public int Gfv { get; set; }

        public DateTime PeriodBegin { get; set; }
        public DateTime PeriodEnd { get; set; }
        public int PeriodCode { get; set; }

        public string Recipient { get; set; }

        public string FinalRecipient { get; set; }

        public int CorrectionNumber { get; set; }
        public string PayerInn { get; set; }
    }
}
