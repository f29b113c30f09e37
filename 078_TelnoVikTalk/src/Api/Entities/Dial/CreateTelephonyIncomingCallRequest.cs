/*
 * Input for creating an incoming telephony call: the two numbers, a SIP call id and an optional
 * predefined room name.
 */
namespace TelnoVik.Talk.Api.Entities.Dial;

public class CreateTelephonyIncomingCallRequest
{
    public string? FromNumber { get; init; }
    public string? ToNumber { get; init; }
    public string? TalkSipCallId { get; init; }
    public string? PredefinedRoomName { get; init; }
}
