/*
 * Shared metric key constants; the constant names differ from their values, e.g.
 * RecordingStartErrors is "StartErrors".
 */
namespace TelnoVik.Talk.TelemetryMetrics;

public class TelemetryMetricsKeys
{
    public const string RecordingStartErrors = "StartErrors";
    public const string RecordingStopErrors = "StopErrors";
    public const string CancelRecording = "Cancel";
    public const string WebAppVersion = "WebAppVersion";
}
