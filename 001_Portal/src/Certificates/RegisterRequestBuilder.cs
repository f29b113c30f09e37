// Builds a certificate registration from a certificate; written from CertificatesClient's call.
using System.Security.Cryptography.X509Certificates;

namespace Portal.Certificates
{
    internal static class RegisterRequestBuilder
    {
        /// <summary>
        /// A certificate without a body or thumbprint cannot be registered.
        /// </summary>
        public static bool TryCreateRegisterRequest(X509Certificate2 cert, out RegisterRequest request)
        {
            request = null;
            var rawData = cert?.RawData;
            if (rawData == null || rawData.Length == 0 || string.IsNullOrEmpty(cert.Thumbprint))
                return false;

            request = new RegisterRequest {Thumbprint = cert.Thumbprint, RawData = rawData};
            return true;
        }
    }
}
