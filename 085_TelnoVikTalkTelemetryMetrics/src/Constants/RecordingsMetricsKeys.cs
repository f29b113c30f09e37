/*
 * Metric keys for recording states (upload waiting, processing, errors) and an All key.
 */
namespace TelnoVik.Talk.TelemetryMetrics.Constants;

public static class RecordingsMetricsKeys
{
    public const string UploadWaiting = "UploadWaiting";
    public const string Error = "Error";
    public const string Processing = "Processing";
    public const string LongError = "LongError";

    public const string All = "All";
}
