/*
 * Response listing SIP servers; the list is null unless assigned.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Telephony.RegistrationService.Host.Domain
{
    public class GetSipServersResponse
    {
        public List<SipServer> SipServers { get; set; }
    }
}
