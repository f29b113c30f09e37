/*
 * Shared XML signing inputs: the stream, thumbprint, target element URI and canonicalization
 * method, with a Valid default level. XmlTemplateForSignRequest uses them unchanged.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class SignXmlRequestBase
    {
        public Stream XmlStream { get; set; }

        public string Thumbprint { get; set; }

        public string ElementUri { get; set; }

        public CanonicalizationMethod CanonicalizationMethod { get; set; }

        public CertificateValidationLevel CertificateValidationLevel { get; set; } = CertificateValidationLevel.Valid;
    }
}
