/*
 * Extends the common task service by building start parameters for a recording task.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Services;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings;

public interface IRecordingTasksService : IBroadcastingTasksService
{
    Task<Domain.StartRecordingParams> CreateStartRecordingParams(Domain.RecordingTask task, CancellationToken token = default);
}
