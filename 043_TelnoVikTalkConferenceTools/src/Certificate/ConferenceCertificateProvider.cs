/*
 * Supplies the WebRTC certificate and private key. Each call reads both files again through
 * CertificateHelper and converts the .NET certificate to BouncyCastle form.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using TelnoVik.Talk.Common.WebRtc.Certificate;

namespace TelnoVik.Talk.ConferenceTools.Certificate;

public class ConferenceCertificateProvider : ICertificateProvider
{
    public (Org.BouncyCastle.X509.X509Certificate, AsymmetricKeyParameter) Create()
    {
        var certificate = CertificateHelper.Get();
        var privateKey = CertificateHelper.GetPrivateKey();

        return (DotNetUtilities.FromX509Certificate(certificate), privateKey);
    }
}
