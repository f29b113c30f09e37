/*
 * XML model of a list of certificates: the root is certificates, and each certificate element
 * carries raw Content bytes, written as base64.
 */
using System.Xml.Serialization;

namespace KE.API.AbonentsService.CertificateInfo
{
    public class CertificateInfo
    {
        public byte[] Content { get; set; }
    }

    [XmlRoot(ElementName = "certificates")]
    public class CertificateInfoCollection
    {
        [XmlElement(ElementName = "certificate")]
        public CertificateInfo[] CertificateInfos { get; set; }
    }
}
