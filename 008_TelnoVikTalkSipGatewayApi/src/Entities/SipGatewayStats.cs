/*
 * Stats snapshot; ResponseTime is captured in local time when the object is constructed.
 */
namespace TelnoVik.Talk.SipGateway.Api.Entities;

public class SipGatewayStats
{
    public DateTime ResponseTime { get; } = DateTime.Now;

    public int BridgeCallsCount { get; set; }

    public ThreadPoolState ThreadPoolState { get; init; } = null!;
    public SipSession[] SipSessions { get; init; } = null!;
}
