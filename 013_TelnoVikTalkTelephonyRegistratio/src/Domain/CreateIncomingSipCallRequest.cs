/*
 * Input for creating an incoming SIP call; DataAnnotations validation requires the call id and
 * target number, while caller number and room name are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Telephony.RegistrationService.Domain
{
    public class CreateIncomingSipCallRequest
    {
        [Required]
        public string TalkSipCallId { get; set; }
        
        [Required]
        public string ToNumber { get; set; }
        
        public string FromNumber { get; set; }
        public string PredefinedRoomName { get; set; }
    }
}
