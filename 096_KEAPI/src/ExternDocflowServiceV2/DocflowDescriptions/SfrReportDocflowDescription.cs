/*
 * Docflow description for an SFR report in two shapes: a sectioned form with per-section strings,
 * or a single-period form with period bounds and a correction type. Members that the chosen
 * constructor does not set stay null and are left out of JSON.
 */
using Newtonsoft.Json;

namespace KE.API.ExternDocflowServiceV2.DocflowDescriptions
{
    public class SfrReportDocflowDescription : IDocflowDescription
    {
        /// <summary>
        /// Sectioned form: each SfrSection value is passed as one string and stored unchanged.
        /// PeriodBegin, PeriodEnd and CorrectionType stay null and are therefore omitted.
        /// </summary>
        public SfrReportDocflowDescription(string recipient, string registrationNumber, string payerInn,
                                            string gfv, string sfrSectionGfvs,
                                            string sfrSectionCorrectionTypes, string sfrSectionCorrectionNumbers,
                                            string sfrSectionPeriodBeginDates, string sfrSectionPeriodEndDates,
                                            string sfrSectionCorrectionPeriodBeginDates, string sfrSectionCorrectionPeriodEndDates)
        {
            Recipient = recipient;
            RegistrationNumber = registrationNumber;
            PayerInn = payerInn;
            Gfv = gfv;
            SfrSectionGfvs = sfrSectionGfvs;
            SfrSectionCorrectionTypes = sfrSectionCorrectionTypes;
            SfrSectionCorrectionNumbers = sfrSectionCorrectionNumbers;
            SfrSectionPeriodBeginDates = sfrSectionPeriodBeginDates;
            SfrSectionPeriodEndDates = sfrSectionPeriodEndDates;
            SfrSectionCorrectionPeriodBeginDates = sfrSectionCorrectionPeriodBeginDates;
            SfrSectionCorrectionPeriodEndDates = sfrSectionCorrectionPeriodEndDates;
        }

        /// <summary>
        /// Single-period form: all seven SfrSection strings stay null. For example, a call with
        /// periodBegin and periodEnd set serializes those two plus CorrectionType and none of the
        /// section keys.
        /// </summary>
        public SfrReportDocflowDescription(string recipient, string registrationNumber, string payerInn,
                                             string gfv, string periodBegin, string periodEnd,
                                             string correctionType)
        {
            Recipient = recipient;
            RegistrationNumber = registrationNumber;
            PayerInn = payerInn;
            Gfv = gfv;
            PeriodBegin = periodBegin;
            PeriodEnd = periodEnd;
            CorrectionType = correctionType;
        }

        /// <summary>
        /// Recipient, RegistrationNumber, PayerInn and Gfv have no null rule of their own, so the
        /// serializer's settings decide whether a null there is written.
        /// </summary>
        public string Recipient { get; }
        public string RegistrationNumber { get; }
        public string PayerInn { get; }
        public string Gfv { get; }

        /// <summary>
        /// NullValueHandling.Ignore drops the property from the output when it is null, which keeps
        /// the two shapes apart. A null passed in by the caller is dropped the same way.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string PeriodBegin { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string PeriodEnd { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string CorrectionType { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SfrSectionGfvs { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SfrSectionCorrectionTypes { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SfrSectionCorrectionNumbers { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SfrSectionPeriodBeginDates { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SfrSectionPeriodEndDates { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SfrSectionCorrectionPeriodBeginDates { get; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SfrSectionCorrectionPeriodEndDates { get; }
    }
}
