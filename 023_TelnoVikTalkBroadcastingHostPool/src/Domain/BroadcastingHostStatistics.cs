/*
 * Carries a host's measured CPU usage and execution task count together.
 */
namespace TelnoVik.Talk.Broadcasting.HostPool.Domain;

public record BroadcastingHostStatistics(int CurrentCpuUsage, int ExecutionTasksCount);
