/*
 * Holds the name and password used to locate a server certificate.
 */
namespace TelnoVik.Talk.Sip.Common.Configuration
{
    public class CertificateResolverConfiguration
    {
        public string CertificateName { get; set; }
        public string CertificatePassword { get; set; }
    }
}
