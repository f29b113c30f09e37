/*
 * Message carrying a cancelled task's id; MassTransit excludes it from broker topology.
 */
using MassTransit;

namespace TelnoVik.Talk.Broadcasting.Tasks.Domain;

[ExcludeFromTopology]
public interface IBroadcastingTaskCancelled
{
    public string TaskId { get; }
}
