/*
 * Contract that creates a BouncyCastle X.509 certificate with its asymmetric key parameter.
 */
using BouncyCastle = Org.BouncyCastle;

namespace TelnoVik.Talk.Common.WebRtc.Certificate;

public interface ICertificateProvider
{
    (BouncyCastle.X509.X509Certificate, BouncyCastle.Crypto.AsymmetricKeyParameter) Create();
}
