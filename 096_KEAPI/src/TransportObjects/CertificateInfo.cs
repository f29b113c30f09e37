/*
 * Describes a certificate by thumbprint, raw bytes or both, serialized as a thumbprint attribute
 * with the bytes as Base64 element text. The bytes live in a private array and are reachable only
 * through the Base64 RawData property.
 */
using System;
using System.Xml.Serialization;


namespace KE.API.TransportObjects
{
    /// <summary>
    /// Информация о сертификате
    /// </summary>
    public sealed class CertificateInfo
    {
        /// <summary>
        /// Идентификатор сертификата
        /// </summary>
        [XmlAttribute("thumbprint")]
        public string Thumbprint { get; set; }

        /// <summary>
        /// Содержимое сертификата
        /// </summary>
        [XmlText]
        public string RawData
        {
            // Absent bytes read as null text rather than an empty string.
            get { return rawData != null ? Convert.ToBase64String(rawData) : null; }
            // Null and empty text both clear the bytes; text that is not valid Base64 makes
            // Convert throw FormatException.
            set { rawData = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value); }
        }

        public CertificateInfo()
        {}

        public CertificateInfo(string thumbprint)
            : this(thumbprint, null)
        {
            if (thumbprint == null)
                throw new ArgumentNullException("thumbprint");            
        }

        public CertificateInfo(byte[] rawData)
            : this(null, rawData)
        {
            if (rawData == null)
                throw new ArgumentNullException("rawData");           
        }

        public CertificateInfo(string thumbprint, byte[] rawData)
        {
            // At least one value must be given: a thumbprint with null bytes is accepted, while
            // both null throws ArgumentException.
            if (thumbprint == null && rawData == null)
                throw new ArgumentException("thumbprint and rawData must not be null at the same time");

            Thumbprint = thumbprint;
            this.rawData = rawData;
        }

        private byte[] rawData;
    }
}
