/*
 * Describes one SIP server: its endpoint, external id, stress level and deployment type.
 */
namespace TelnoVik.Talk.Telephony.RegistrationService.Host.Domain
{
    public class SipServer
    {
        public string EndPoint { get; set; }
        public string ExternalId { get; set; }
        public double StressLevel { get; set; }
        public ServerType ServerType { get; set; }
    }
}
