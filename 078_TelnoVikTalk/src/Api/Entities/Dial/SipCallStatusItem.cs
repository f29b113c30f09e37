/*
 * Pairs a SIP call id with that call's status.
 */
namespace TelnoVik.Talk.Api.Entities.Dial;

public class SipCallStatusItem
{
    public string? TalkSipCallId { get; init; }
    public SipCallStatus Status { get; init; }
}
