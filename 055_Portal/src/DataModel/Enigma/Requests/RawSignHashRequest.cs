/*
 * Request to sign a precomputed hash with the certificate chosen by thumbprint. The hash is stored
 * as a string, converted through HexConverter when given as bytes, and cannot be changed after
 * construction.
 */
using Kontur.Binary;

namespace Portal.DataModel.Enigma.Requests
{
    public class RawSignHashRequest
    {
        public RawSignHashRequest(byte[] hash)
        {
            ContentHash = HexConverter.ToString(hash);
        }

        /// <summary>
        /// Stores the string unchanged, without the conversion the byte overload applies.
        /// </summary>
        public RawSignHashRequest(string hash)
        {
            ContentHash = hash;
        }

        public string ContentHash { get; private set; }

        public string Thumbprint { get; set; }

        public string HashAlgorithmIdentifier { get; set; }

        public CertificateValidationLevel CertificateValidationLevel { get; set; } = CertificateValidationLevel.Valid;
    }
}
