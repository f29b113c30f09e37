/*
 * Accepts any number of metrics in one Send call through params.
 */
namespace TelnoVik.Talk.TelemetryMetrics;

public interface ITelemetryMetricsService
{
    void Send(params TelemetryMetric[] telemetryMetrics);
}
