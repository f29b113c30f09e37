/*
 * Result of creating an incoming call, extending the shared response type with a domain URL.
 */
using TelnoVik.Talk.Api.Entities.Dial;

namespace TelnoVik.Talk.Telephony.RegistrationService.Domain
{
    public class CreateIncomingSipCallResponse : CreateTelephonyIncomingCallResponse
    {
        public string DomainUrl { get; set; }
    }
}
