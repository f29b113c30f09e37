/*
 * Input for placing an outgoing call from a conference room; DataAnnotations marks room,
 * conference, token, domain URL, domain id, call id, target number and caller contact as required,
 * leaving participant, PBX settings, PIN, ticket and conference options optional.
 */
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;
using TelnoVik.Talk.Api.Entities.Dial;

namespace TelnoVik.Talk.Telephony.RegistrationService.Domain
{
    public class CreateOutgoingCallRequest
    {
        [Required]
        public string RoomName { get; set; }
        /// <summary>
        /// Init-only, so the value is fixed once the object is built, for example during
        /// deserialization.
        /// </summary>
        [Required] public string ConferenceId { [UsedImplicitly] get; init; }
        [Required] public string AccessToken { [UsedImplicitly] get; init; }
        public ConferenceParticipant ConferenceParticipant { get; set; }
        [Required] public string DomainUrl { get; set; }
        public PbxSettings PbxSettings { get; set; }
        [Required] public string DomainId { get; set; }
        [Required] public string TalkSipCallId { get; set; }
        [Required] public string ToNumber { get; set; }
        [Required] public SipContact FromSipContact { get; set; }
        public string PinCode { get; set; }
        public string TicketId { get; set; }
        public ConferenceOptions ConferenceOptions { get; set; }
    }
}
