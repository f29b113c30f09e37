/*
 * Docflow kinds with implicit values 0 to 7. Attributes differ by member.
 */
using System.Xml.Serialization;

using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace KE.API.TransportObjects
{
    public enum ExternDocFlowEnum
    {
        [XmlEnum("urn:docflow:fns:report534")]
        FnsReport534,

        [XmlEnum("urn:docflow:fns:report705")]
        FnsReport705,

        [XmlEnum("urn:docflow:fns:ion534")]
        FnsIon534,
        
        /// <summary>
        /// Members with no XmlEnum, such as SfrReport and Fns534Submission, go through
        /// XmlSerializer under their member names.
        /// </summary>
        [XmlEnum("urn:docflow:stat:report")]
        StatReport,

        /// <summary>
        /// The JSON and XML strings differ for this member: fss-report versus fss:4.
        /// </summary>
        [JsonProperty("urn:docflow:fss-report")]
        [XmlEnum("urn:docflow:fss:4")]
        Fss4Report,

        [JsonProperty("urn:docflow:pfr-report")]
        [XmlEnum("urn:docflow:pfr:report")]
        PfrReport,

        [JsonProperty("urn:docflow:sfr-report")]
        SfrReport,

        [JsonProperty("urn:docflow:fns534-submission")]
        Fns534Submission
    }
}
