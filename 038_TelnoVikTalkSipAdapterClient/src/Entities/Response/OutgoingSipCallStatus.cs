/*
 * Outcome of an outgoing call; Started is zero, so an unset Status reads as Started.
 */
namespace TelnoVik.Talk.SipAdapter.Client.Entities.Response;

public enum OutgoingSipCallStatus
{
    Started,
    Aborted,
}
