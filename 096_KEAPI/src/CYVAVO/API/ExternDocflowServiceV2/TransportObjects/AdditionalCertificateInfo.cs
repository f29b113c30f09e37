/*
 * Pairs a certificate thumbprint with a certificate type string for docflow transport.
 */
using System;
using Newtonsoft.Json;

namespace CYVAVO.API.ExternDocflowServiceV2.TransportObjects
{
    public class AdditionalCertificateInfo
    {
        /// <summary>
        /// Leaves both properties null.
        /// </summary>
        public AdditionalCertificateInfo()
        {
        }

        /// <summary>
        /// Both arguments are rejected with ArgumentNullException when null; empty strings are
        /// accepted as given.
        /// </summary>
        public AdditionalCertificateInfo(string certificateThumbprint, string certificateType)
        {
            CertificateThumbprint = certificateThumbprint ?? throw new ArgumentNullException(nameof(certificateThumbprint));
            CertificateType = certificateType ?? throw new ArgumentNullException(nameof(certificateType));
        }

        public string CertificateThumbprint { get; set; }
        public string CertificateType { get; set; }
    }
}
