/*
 * Records TelemetryMetric values on System.Diagnostics.Metrics instruments. Timing becomes a long
 * histogram, Increment becomes a long counter, and any other type throws NotSupportedException
 * before an instrument is created. Instruments are cached by normalized name, so the first metric
 * seen under a name fixes its instrument kind. Tags become a TagList on each measurement.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.Metrics;

namespace TelnoVik.Talk.TelemetryMetrics;

internal class OpenTelemetryMetricsSender : IMetricsSender
{
    public OpenTelemetryMetricsSender(ITalkMeterFactory talkMeterFactory)
    {
        _talkMeterFactory = talkMeterFactory;
    }

    public string SenderName => "PrometheusSender";

    public void SendMetric(TelemetryMetric metric)
    {
        // Validation comes before the cache lookup, so an unsupported type never adds an entry.
        ValidateMetricType(metric.Type);
        var metricName = BuildMetricName(metric);
        var instrument = _instruments.GetOrAdd(metricName, _ => CreateInstrument(metric));
        // ToDictionary throws ArgumentException when two tags share a key, and that exception
        // escapes to the caller.
        var tags = new TagList(metric.Tags.ToDictionary(t => t.Key, t => (object?)t.Value).ToArray());
        switch (instrument)
        {
        case Histogram<long> timer:
            timer.Record(metric.Value, tags);
            break;
        case Counter<long> counter:
            counter.Add(metric.Value, tags);
            break;
        }
    }

    private Instrument CreateInstrument(TelemetryMetric metric)
    {
        var metricName = BuildMetricName(metric);
        return metric.Type switch
               {
                   TelemetryMetricType.Timing => _talkMeterFactory.CreateHistogram<long>(metricName),
                   TelemetryMetricType.Increment => _talkMeterFactory.CreateCounter<long>(metricName),
                   _ => throw new ArgumentOutOfRangeException()
               };
    }

    private static void ValidateMetricType(TelemetryMetricType metricType)
    {
        if (metricType is TelemetryMetricType.Timing or TelemetryMetricType.Increment)
            return;
        throw new NotSupportedException($"Not supported metric type {metricType}");
    }

    private static string BuildMetricName(TelemetryMetric metric)
    {
        // For example, prefix "Calls.Web" and key "StartErrors" give "talk_calls_web_starterrors".
        return $"talk_{metric.MetricPrefix}_{metric.Key}".Replace('.', '_').ToLower();
    }

    private readonly ConcurrentDictionary<string, Instrument> _instruments = new ConcurrentDictionary<string, Instrument>();
    private readonly ITalkMeterFactory _talkMeterFactory;
}
