/*
 * Returned when an incoming telephony call is created: room and conference ids, an access token,
 * participant identity, SIP call id, PIN, ticket id and conference options. ConferenceId and
 * AccessToken are init-only, while the other properties can be set later.
 */
namespace TelnoVik.Talk.Api.Entities.Dial;

public class CreateTelephonyIncomingCallResponse
{
    public string? RoomName { get; set; }
    public string? ConferenceId { get; init; }
    public string? AccessToken { get; init; }
    public ConferenceParticipant? ConferenceParticipant { get; set; }
    public string? TalkSipCallId { get; set; }
    public string? PinCode { get; set; }
    public string? TicketId { get; set; }

    public ConferenceOptions? ConferenceOptions { get; set; }
}
