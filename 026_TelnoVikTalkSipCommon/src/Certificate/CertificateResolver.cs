/*
 * Loads the server certificate from the configured file and password, then tries to build its
 * chain. If the chain builds, it returns the certificate together with a collection that holds the
 * certificate first and then the other chain elements. If the chain does not build, it logs a
 * warning and returns the certificate with a null collection. Any exception while loading is
 * logged and rethrown unchanged.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Sip.Common.Configuration;

namespace TelnoVik.Talk.Sip.Common.Certificate;

public class CertificateResolver : ICertificateResolver
{
    private readonly CertificateResolverConfiguration _certificateResolverConfiguration;
    private readonly ILogger<CertificateResolver> _logger;

    public CertificateResolver(CertificateResolverConfiguration certificateResolverConfiguration, ILogger<CertificateResolver> logger)
    {
        _certificateResolverConfiguration = certificateResolverConfiguration;
        _logger = logger;
    }

    public (X509Certificate2? certificate, X509Certificate2Collection? certificateCollection) ResolveServerCertificate()
    {
        try
        {
            // MachineKeySet puts the private key in the machine key store instead of the user
            // profile, and PersistKeySet keeps the key after the certificate object is released.
            var certificate = new X509Certificate2(_certificateResolverConfiguration.CertificateName, _certificateResolverConfiguration.CertificatePassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            // Revocation is not checked and wrong key usage is ignored, so neither makes Build
            // return false.
            var chain = new X509Chain
            {
                ChainPolicy =
                {
                    RevocationMode = X509RevocationMode.NoCheck,
                    VerificationFlags = X509VerificationFlags.IgnoreWrongUsage,
                    ExtraStore = { certificate }
                }
            };

            if (!chain.Build(certificate))
            {
                _logger.LogWarning("Не удалось построить цепочку сертификатов: {Status}", chain.ChainStatus);
                return (certificate, null);
            }
            var collection = new X509Certificate2Collection { certificate };
            // ChainElements begins with the leaf itself, so the leaf is skipped by thumbprint to
            // avoid adding it twice.
            foreach (var chainElement in chain.ChainElements)
                if (!chainElement.Certificate.Thumbprint.Equals(certificate.Thumbprint))
                    collection.Add(chainElement.Certificate);
            return (certificate, collection);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Ошибка загрузки сертификатов");
            throw;
        }
    }
}
