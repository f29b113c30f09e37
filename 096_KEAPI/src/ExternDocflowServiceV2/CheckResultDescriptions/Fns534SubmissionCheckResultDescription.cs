/*
 * Holds the same seven fields as the FNS 534 report check result in another order: text Gfv and
 * period code, nullable dates, recipients and the warrant flag.
 */
using System;
using KE.API.ExternDocflowServiceV2.TransportObjects;

namespace KE.API.ExternDocflowServiceV2.CheckResultDescriptions
{
    public class Fns534SubmissionCheckResultDescription : IFnsCheckResultDescription
    {
        public string FinalRecipient { get; set; }
        public string Recipient { get; set; }
        public CheckWarrantOption? NeedWarrantFlag { get; set; }
        public string Gfv { get; set; }
        public DateTime? PeriodBegin { get; set; }
        public DateTime? PeriodEnd { get; set; }
        public string PeriodCode { get; set; }
    }
}
