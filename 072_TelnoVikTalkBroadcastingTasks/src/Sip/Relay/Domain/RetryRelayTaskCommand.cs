/*
 * Carries the identifier and domain URL needed to retry a relay task.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

public class RetryRelayTaskCommand : IRetryBroadcastingTaskCommand
{
    public string TaskId { get; set; }
    public string DomainUrl { get; set; }
}
