/*
 * What a call needs to join a conference: target host, room and ids, session credentials,
 * participant identity and options; built from incoming-call responses or outgoing-call requests.
 */
using TelnoVik.Talk.ConferenceTools.Conference;

namespace TelnoVik.Talk.SipAdapter.Entities;

public class ConferenceJoinParams
{
    public string DomainAddress { get; set; }
    public string RoomName { get; set; }
    public string ConferenceId { get; set; }
    public string SessionToken { get; set; }
    public string PinCode { get; set; }
    public string TicketId { get; set; }
    public ConferenceParticipant Participant { get; set; }
    public ConferenceOptions ConferenceOptions { get; set; }
}
