/*
 * Encryption kinds with URN names for XML only.
 */
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
namespace KE.API.TransportObjects
{
    public enum ExternEncryptionEnum
    {
        /// <summary>
        /// At 0, None is the enum's default value.
        /// </summary>
        [XmlEnum("urn:encryption:none")]
        None,

        [XmlEnum("urn:encryption:cryptoApi")]
        CryptoApi,
    }
}
