/*
 * Tag names attached to broadcasting metrics, and a TaskTypes enum listing two kinds of task:
 * recording and SIP.
 */
namespace TelnoVik.Talk.TelemetryMetrics.Constants;

public static class BroadcastingTasksMetricsTags
{
    public enum TaskTypes
    {
        Recording,
        Sip
    }

    public const string TaskId = "TaskId";
    public const string HostId = "HostId";
    public const string HostName = "HostName";
    public const string HostIsOverload = "HostIsOverload";
    public const string TaskType = "TaskType";
}
