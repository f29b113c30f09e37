/*
 * Extends the common task service by building start parameters for a relay task.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Services;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay;

public interface IRelayTasksService : IBroadcastingTasksService
{
    Task<Domain.StartRelayParams> CreateStartSipRelayParams(Domain.RelayTask task, CancellationToken token = default);
}
