/*
 * Carries the result of an outgoing call request as a status.
 */
namespace TelnoVik.Talk.SipAdapter.Client.Entities.Response;

public class OutgoingSipCallResponse
{
    public OutgoingSipCallStatus Status { get; init; }
}
