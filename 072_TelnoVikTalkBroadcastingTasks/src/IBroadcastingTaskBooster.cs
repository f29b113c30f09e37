/*
 * Boosts a task passed either as an object or by id, with frozen and restart flags, and marks a
 * task's artifacts as loaded.
 */
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks;

public interface IBroadcastingTaskBooster
{
    Task BoostTask<TBroadcastingTask>(TBroadcastingTask task, bool isFrozenTask, bool canBeRestart) where TBroadcastingTask : BaseTask;

    Task BoostTask(string broadcastingTaskId, bool isFrozenTask, bool canBeRestart);

    Task MarkArtifactsAsLoaded(BaseTask task);
}
