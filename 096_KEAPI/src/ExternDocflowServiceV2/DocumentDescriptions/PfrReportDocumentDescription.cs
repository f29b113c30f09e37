/*
 * Per-document description for a PFR report. Gfv is always written, the period strings are dropped
 * from JSON when null, and CorrectionType has no such rule.
 */
using Newtonsoft.Json;

namespace KE.API.ExternDocflowServiceV2.DocumentDescriptions
{
    public class PfrReportDocumentDescription : DocumentDescription
    {
        public int Gfv { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string PeriodBegin { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string PeriodEnd { get; set; }
        
        public string CorrectionType { get; set; }
    }
}
