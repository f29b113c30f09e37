/*
 * Signer roles with explicit values 0 to 3 and two naming schemes.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace KE.API.TransportObjects
{
    using System.Xml.Serialization;

    public enum ExternSignerEnum
    {
        /// <summary>
        /// The JSON strings use the urn:signature: prefix and the XML strings use urn:signer:, each
        /// followed by the same role suffix.
        /// </summary>
        [JsonProperty("urn:signature:organization-representative")]
        [XmlEnum("urn:signer:organization-representative")]
        OrganizationRepresentative = 0,

        [JsonProperty("urn:signature:provider-representative")]
        [XmlEnum("urn:signer:provider-representative")]
        ProviderRepresentative = 1,

        [JsonProperty("urn:signature:cu-representative")]
        [XmlEnum("urn:signer:cu-representative")]
        CURepresentative = 2,

        [JsonProperty("urn:signature:cu-local-representative")]
        [XmlEnum("urn:signer:cu-local-representative")]
        CULocalRepresentative = 3
    }
}
