/*
 * Registration request for a SIP adapter; the id and endpoint are required, while StressLevel is 0
 * when omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Telephony.RegistrationService.Host.Domain
{
    public class RegisterSipAdapterRequest
    {
        [Required]
        public string ExternalId { get; set; }
        
        public double StressLevel { get; set; }
        
        [Required]
        public string EndPoint { get; set; }
    }
}
