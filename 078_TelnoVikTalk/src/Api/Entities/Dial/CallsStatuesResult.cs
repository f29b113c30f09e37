/*
 * Lists SIP call statuses; Calls starts as an empty array rather than null.
 */
namespace TelnoVik.Talk.Api.Entities.Dial;

public class CallsStatuesResult
{
    public SipCallStatusItem[] Calls { get; init; } = [];
}
