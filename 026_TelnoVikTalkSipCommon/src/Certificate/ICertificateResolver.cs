/*
 * Contract for getting a server certificate and, when available, its chain certificates.
 */
using System.Security.Cryptography.X509Certificates;

namespace TelnoVik.Talk.Sip.Common.Certificate;

public interface ICertificateResolver
{
    (X509Certificate2? certificate, X509Certificate2Collection? certificateCollection) ResolveServerCertificate();
}
