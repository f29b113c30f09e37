/*
 * Converts each TelemetryMetric into the Backyard telemetry Metric type and passes it to the
 * injected ITelemetryClient. SendMetric copies the prefix, key and value, and maps the metric type
 * through ConvertMetricType. It converts tags only when the source array is non-null and otherwise
 * leaves Tags null.
 */
using System.Collections.Generic;
using System.Linq;
using Backyard.Telemetry;
using Backyard.Telemetry.Graphite;

namespace TelnoVik.Talk.TelemetryMetrics;

internal class BackyardGraphiteMetricsSender : IMetricsSender
{
    public BackyardGraphiteMetricsSender(ITelemetryClient telemetryClient)
    {
        _telemetryClient = telemetryClient;
    }

    /// <summary>
    /// TelemetryMetricsService includes this name when it logs a failure from this sender.
    /// </summary>
    public string SenderName => "GraphiteSender";

    public void SendMetric(TelemetryMetric metric)
    {
        var convertedMetric = new Metric
        {
            MetricPrefix = metric.MetricPrefix,
            Key = metric.Key,
            Type = ConvertMetricType(metric.Type),
            Value = metric.Value,
            Tags = metric.Tags != null ? ConvertTags(metric.Tags) : null
        };
        _telemetryClient.Send(convertedMetric);
    }

    private static IList<MetricTag> ConvertTags(IEnumerable<TelemetryTag> tags)
    {
        // Each tag keeps its key, value and UseInPath flag; ToList builds the list immediately
        // instead of storing a deferred query.
        return tags.Select(t => new MetricTag(t.Key, t.Value, t.UseInPath)).ToList();
    }

    private MetricType ConvertMetricType(TelemetryMetricType metricType)
    {
        // Any enum value beyond the four mapped ones throws, and the exception reaches the caller
        // of SendMetric.
        return metricType switch
               {
                   TelemetryMetricType.Timing => MetricType.Timing,
                   TelemetryMetricType.Increment => MetricType.Increment,
                   TelemetryMetricType.Decrement => MetricType.Decrement,
                   TelemetryMetricType.Number => MetricType.Number,
                   _ => throw new ArgumentOutOfRangeException(nameof(metricType), metricType, null)
               };
    }

    private readonly ITelemetryClient _telemetryClient;
}
