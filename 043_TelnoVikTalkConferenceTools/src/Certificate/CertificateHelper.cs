/*
 * Loads a certificate and a private key from files in a Certificate folder under the application
 * base directory. The key is parsed from PEM with BouncyCastle, and only the private half of the
 * pair is returned.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;

namespace TelnoVik.Talk.ConferenceTools.Certificate;

public class CertificateHelper
{
    public static X509Certificate2 Get()
    {
        // Exportable lets the private key be exported from the loaded certificate rather than
        // staying locked in the key store.
        return new X509Certificate2(File.ReadAllBytes(GetFullFileName("esd_new.pfx")), "CERTIFICATE_PASSWORD", X509KeyStorageFlags.Exportable);
    }

    public static AsymmetricKeyParameter GetPrivateKey()
    {
        return ImportPrivateKey(File.ReadAllText(GetFullFileName("private.key")));
    }

    private static AsymmetricKeyParameter ImportPrivateKey(string pem)
    {
        var reader = new PemReader(new StringReader(pem));
        // The cast works only when the PEM holds a key pair. Any other PEM object type makes it
        // throw InvalidCastException.
        var keyPair = (AsymmetricCipherKeyPair)reader.ReadObject();

        return keyPair.Private;
    }

    private static string GetFullFileName(string fileName)
    {
        return Path.Combine(AppContext.BaseDirectory, "Certificate", fileName);
    }
}
