/*
 * Metric name keys for broadcasting tasks. Dotted prefixes group them into retries, errors,
 * cancelations and pull-side events, and the rest are plain counts, a start time and the
 * AvailableMcu value. Some constant names differ from their strings (RetriesCanceled is
 * Cancelations.RetriesLimitReached), so match exported data by value.
 */
namespace TelnoVik.Talk.TelemetryMetrics.Constants;

public static class BroadcastingTasksMetricsKeys
{
    public const string ContainerReservedTimeout = "Retries.ContainerReservedTimeout";
    public const string ContainerCreateTimeout = "Retries.ContainerCreateTimeout";
    public const string ContainerStartTimeout = "Retries.ContainerStartTimeout";
    public const string ContainerRuntimeError = "Retries.ContainerRuntimeError";
    public const string ProcessTimeout = "Errors.ProcessTimeout";
    public const string RetriesCanceled = "Cancelations.RetriesLimitReached";
    public const string ExecutionCanceled = "Cancelations.ByExecutor";
    public const string Started = "Starts";
    public const string Created = "Creations";
    public const string Completed = "Completions";

    public const string StartTime = "StartTime";

    public const string ConnectedClient = "Pull.ConnectedClient";
    public const string ToStartTasksCount = "Pull.ToStartTasksCount";
    public const string SendTaskToClient = "Pull.SendTaskToClient";
    public const string ErrorTaskFromClient = "Pull.ErrorTaskFromClient";

    public const string AvailableMcuCount = "AvailableMcu";
}
