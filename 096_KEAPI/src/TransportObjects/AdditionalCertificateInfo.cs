/*
 * Holds a certificate thumbprint and type, serialized as the XML element 'additionalCertificate'.
 * The parameterless constructor leaves both null for XmlSerializer; the two-argument one throws
 * ArgumentNullException if either is null.
 */
using System;
using System.Xml.Serialization;

using TelnoVik.LIT;

namespace KE.API.TransportObjects
{
	[Serializable]
	[XmlRoot("additionalCertificate")]
	public class AdditionalCertificateInfo
	{
		[XmlElement("certificateThumbprint")]
		public string CertificateThumbprint { get; set; }

		[XmlElement("certificateType")]
		public string CertificateType { get; set; }

		public AdditionalCertificateInfo()
		{
		}

		public AdditionalCertificateInfo([NotNull] string certificateThumbprint, [NotNull] string certificateType)
		{
			CertificateThumbprint = certificateThumbprint ?? throw new ArgumentNullException("certificateThumbprint");
			CertificateType = certificateType ?? throw new ArgumentNullException("certificateType");
		}
	}
}
