/*
 * Pairs a host's CPU usage with its execution task count, for UpdateStatistics.
 */
namespace TelnoVik.Talk.Broadcasting.Push.HostPool.Domain
{
    public record BroadcastingHostStatistics(
        int CurrentCpuUsage,
        int ExecutionTasksCount);
}
