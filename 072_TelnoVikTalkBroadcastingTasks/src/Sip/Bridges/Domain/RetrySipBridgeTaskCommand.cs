/*
 * Carries a retry request for a SIP bridge task: a task id, which may be absent, and the domain
 * URL.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;

public class RetrySipBridgeTaskCommand : IRetryBroadcastingTaskCommand
{
    public string? TaskId { get; set; }
    public string DomainUrl { get; set; } = null!;
}
