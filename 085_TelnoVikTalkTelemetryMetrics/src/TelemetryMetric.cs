/*
 * Metric value object built only through Create: value defaults to 1, type to Increment, and
 * missing tags become an empty array, while Tags alone stays settable.
 */
namespace TelnoVik.Talk.TelemetryMetrics;

public class TelemetryMetric
{
    public string MetricPrefix { get; private init; } = default!;
    public string Key { get; private init; } = default!;
    public long Value { get; private init; }
    public TelemetryMetricType Type { get; private init; }

    public TelemetryTag[] Tags { get; set; } = default!;

    private TelemetryMetric()
    {
    }

    public static TelemetryMetric Create(string metricPrefix, string key, long value = 1, TelemetryMetricType metricType = TelemetryMetricType.Increment, TelemetryTag[]? tags = null)
    {
        return new TelemetryMetric
               {
                   Key = key,
                   MetricPrefix = metricPrefix,
                   Value = value,
                   Type = metricType,
                   Tags = tags ?? []
               };
    }
}
