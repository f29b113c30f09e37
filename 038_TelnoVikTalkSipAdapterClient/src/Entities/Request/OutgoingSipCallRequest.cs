/*
 * Data for starting an outgoing SIP call: the room and conference to join, the participant, the
 * PBX account, caller and callee numbers, and conference options.
 */
namespace TelnoVik.Talk.SipAdapter.Client.Entities.Request;

public class OutgoingSipCallRequest
{
    public string RoomName { get; set; }

    /// <summary>
    /// ConferenceId and AccessToken are init-only, so they can be set only while the object is
    /// built.
    /// </summary>
    public string ConferenceId { get; init; }
    public string AccessToken { get; init; }
    public ConferenceParticipant ConferenceParticipant { get; set; }

    public string DomainUrl { get; set; }
    public PbxSettings PbxSettings { get; set; }
    public string DomainId { get; set; }
    public string TalkSipCallId { get; set; }
    public string ToNumber { get; set; }
    public SipContact FromSipContact { get; set; }
    public string PinCode { get; set; }
    public string TicketId { get; set; }
    public ConferenceOptions ConferenceOptions { get; set; }
}
