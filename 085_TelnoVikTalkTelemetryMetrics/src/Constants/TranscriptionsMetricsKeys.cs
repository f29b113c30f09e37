/*
 * Error and Processing metric keys for transcriptions.
 */
namespace TelnoVik.Talk.TelemetryMetrics.Constants;

public static class TranscriptionsMetricsKeys
{
    public const string Error = "Error";
    public const string Processing = "Processing";
}
