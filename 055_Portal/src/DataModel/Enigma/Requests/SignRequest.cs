/*
 * Signing request for a content stream and certificate thumbprint, with a flag for attached output
 * and a validation level that defaults to Valid.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Portal.DataModel.Enigma.Requests
{
    public class SignRequest
    {
        public Stream Content { get; set; }

        public string Thumbprint { get; set; }

        public bool IsAttached { get; set; }

        public CertificateValidationLevel CertificateValidationLevel { get; set; } = CertificateValidationLevel.Valid;

        /// <summary>
        /// ExcludeRoot is the .NET option that puts the certificate chain in the signature without
        /// its root.
        /// </summary>
        public X509IncludeOption IncludeOptions { get; set; } = X509IncludeOption.ExcludeRoot;
    }
}
