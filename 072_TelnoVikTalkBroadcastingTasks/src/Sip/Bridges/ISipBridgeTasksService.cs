/*
 * Extends the common task service by building start parameters for a SIP bridge task.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Services;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges;

public interface ISipBridgeTasksService : IBroadcastingTasksService
{
    Task<Domain.StartSipBridgeParams> CreateStartSipBridgeParams(Domain.SipBridgeTask task, CancellationToken token = default);
}
