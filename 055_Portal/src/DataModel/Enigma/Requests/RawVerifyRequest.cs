/*
 * Verification input with the signature as a Base64 string and the certificate given by thumbprint
 * or by raw bytes. It also carries the content stream, the hash algorithm identifier and a Reverse
 * flag.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class RawVerifyRequest
    {
        public string Thumbprint { get; set; }

        public byte[] Certificate { get; set; }

        public string SignatureBase64 { get; set; }

        public bool Reverse { get; set; }

        public string HashAlgorithmIdentifier { get; set; }

        public Stream Content { get; set; }
    }
}
