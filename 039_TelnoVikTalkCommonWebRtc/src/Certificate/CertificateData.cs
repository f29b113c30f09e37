using BouncyCastle = Org.BouncyCastle;

namespace TelnoVik.Talk.Common.WebRtc.Certificate;

/// <summary>DTLS identity of the WebRTC connections: certificate and its private key.</summary>
public class CertificateData
{
    public CertificateData(BouncyCastle.X509.X509Certificate certificate, BouncyCastle.Crypto.AsymmetricKeyParameter privateKey)
    {
        Certificate = certificate;
        PrivateKey = privateKey;
    }

    public BouncyCastle.X509.X509Certificate Certificate { get; }
    public BouncyCastle.Crypto.AsymmetricKeyParameter PrivateKey { get; }
}
