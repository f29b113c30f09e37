/*
 * Turns each TelemetryMetric into a record on a System.Diagnostics.Metrics instrument: timings go
 * to a long histogram and increments to a long counter. Both are made through
 * IPrometheusMetricService and cached by normalized name, so later metrics with that name reuse
 * them.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.Metrics;

namespace TelnoVik.Talk.TelemetryMetrics;

internal class PrometheusMetricsSender : IMetricsSender
{
    /// <summary>
    /// Keyed by the name from BuildMetricName; the sender is registered as a singleton, so this
    /// cache lives as long as the application.
    /// </summary>
    private readonly ConcurrentDictionary<string, Instrument> _instruments = new();
    private readonly IPrometheusMetricService _prometheusMetricService;

    public PrometheusMetricsSender(IPrometheusMetricService prometheusMetricService)
    {
        _prometheusMetricService = prometheusMetricService;
    }

    public string SenderName => "PrometheusSender";

    public void SendMetric(TelemetryMetric metric)
    {
        // Checked first so an unsupported type throws NotSupportedException before any instrument
        // is created or cached.
        ValidateMetricType(metric.Type);
        var metricName = BuildMetricName(metric);
        var instrument = _instruments.GetOrAdd(metricName, _ => CreateInstrument(metric));

        // Tag values are boxed to object so the pairs fit TagList.
        var tags = new TagList(metric.Tags.ToDictionary(t => t.Key, t => (object?)t.Value).ToArray());

        switch (instrument)
        {
        case Histogram<long> histogram:
            histogram.Record(metric.Value, tags);
            break;
        case Counter<long> counter:
            counter.Add(metric.Value, tags);
            break;
        }
    }

    private Instrument CreateInstrument(TelemetryMetric metric)
    {
        var name = BuildMetricName(metric);

        return metric.Type switch
            {
                TelemetryMetricType.Timing => _prometheusMetricService.CreateHistogram<long>(name),
                TelemetryMetricType.Increment => _prometheusMetricService.CreateCounter<long>(name),
                _ => throw new ArgumentOutOfRangeException(),
            };
    }

    private static void ValidateMetricType(TelemetryMetricType metricType)
    {
        switch (metricType)
        {
        case TelemetryMetricType.Timing:
        case TelemetryMetricType.Increment:
            return;
        default:
            throw new NotSupportedException($"Not supported metric type {metricType}");
        }
    }

    private static string BuildMetricName(TelemetryMetric metric)
    {
        // Example: prefix "Api.V1" and key "Calls" give "talk_Api.V1_Calls", then
        // "talk_Api_V1_Calls", then "talk_api_v1_calls".
        return $"talk_{metric.MetricPrefix}_{metric.Key}".Replace('.', '_').ToLower();
    }
}
