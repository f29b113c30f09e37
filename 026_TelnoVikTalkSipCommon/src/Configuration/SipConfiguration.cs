/*
 * SIP listener settings: plain and secure ports, a TCP spam-protector switch and a port range,
 * plus the inherited certificate name and password.
 */
namespace TelnoVik.Talk.Sip.Common.Configuration
{
    public class SipConfiguration : CertificateResolverConfiguration
    {
        public int SipPort { get; set; }
        public int SecureSipPort { get; set; }
        public bool EnableTcpSpamProtector { get; set; }
        public ConfiguredPortRange PortRange { get; set; }
    }
}
