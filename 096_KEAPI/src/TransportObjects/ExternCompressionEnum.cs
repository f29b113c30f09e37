/*
 * Compression kinds with URN names. XmlEnum sets the text that XmlSerializer writes and reads, and
 * JsonProperty carries the same strings. The implicit values run from 0 for None to 2.
 */
using System.Xml.Serialization;

using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace KE.API.TransportObjects
{
    public enum ExternCompressionEnum
    {
        [JsonProperty("urn:compression:none")]
        [XmlEnum("urn:compression:none")]
        None,

        [JsonProperty("urn:compression:gzip")]
        [XmlEnum("urn:compression:gzip")]
        GZip,

        [JsonProperty("urn:compression:pkzip")]
        [XmlEnum("urn:compression:pkzip")]
        PKZip
    }
}
