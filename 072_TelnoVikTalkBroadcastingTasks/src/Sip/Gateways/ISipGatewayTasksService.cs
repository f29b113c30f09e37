/*
 * Extends the common task service by building start parameters for a SIP gateway task.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Services;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways;

public interface ISipGatewayTasksService : IBroadcastingTasksService
{
    Task<Domain.StartSipGatewayParams> CreateStartSipGatewayParams(Domain.SipGatewayTask task, CancellationToken token = default);
}
