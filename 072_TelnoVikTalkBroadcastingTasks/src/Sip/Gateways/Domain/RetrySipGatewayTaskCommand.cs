/*
 * Carries the identifier and domain URL needed to retry a SIP gateway task.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;

public class RetrySipGatewayTaskCommand : IRetryBroadcastingTaskCommand
{
    public string TaskId { get; set; }
    public string DomainUrl { get; set; }
}
