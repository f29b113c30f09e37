/*
 * Internal contract: send one metric, and expose the sender's name.
 */
namespace TelnoVik.Talk.TelemetryMetrics;

internal interface IMetricsSender
{
    void SendMetric(TelemetryMetric metric);
    string SenderName { get; }
}
