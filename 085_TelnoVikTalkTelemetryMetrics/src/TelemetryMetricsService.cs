/*
 * Fans each metric out to every registered sender, looping over metrics first and senders second.
 * A failure in one sender for one metric is logged with the metric key and sender name, and
 * sending continues with the rest. An empty array sends nothing.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.TelemetryMetrics;

internal class TelemetryMetricsService : ITelemetryMetricsService
{
    public TelemetryMetricsService(IEnumerable<IMetricsSender> metricsSenders, ILogger<TelemetryMetricsService> logger)
    {
        _metricsSenders = metricsSenders;
        _logger = logger;
    }

    public void Send(params TelemetryMetric[] telemetryMetrics)
    {
        foreach (var metric in telemetryMetrics)
            foreach (var metricsSender in _metricsSenders)
                try
                {
                    metricsSender.SendMetric(metric);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error sending telemetry metric. MetricName: {metricName}. MetricSender: {metricSender}", metric.Key, metricsSender.SenderName);
                }
    }

    private readonly IEnumerable<IMetricsSender> _metricsSenders;
    private readonly ILogger<TelemetryMetricsService> _logger;
}
