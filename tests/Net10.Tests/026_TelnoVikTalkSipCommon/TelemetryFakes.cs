using System.Diagnostics.Metrics;
using TelnoVik.Talk.TelemetryMetrics;

namespace Tests.TelnoVikTalkSipCommon;

/// <summary>
/// Telemetry sink that drops every metric, so code under test can send metrics with no metrics
/// endpoint.
/// </summary>
internal class NoMetrics : ITelemetryMetricsService
{
    public void Send(params TelemetryMetric[] telemetryMetrics)
    {
    }
}

internal class TestMeterFactory : ITalkMeterFactory
{
    /// <summary>
    /// One meter backs every instrument this factory creates; counters and histograms get no unit,
    /// and gauges pass the caller's unit through.
    /// </summary>
    private readonly Meter _meter = new("sip-tests");
    public Counter<T> CreateCounter<T>(string name, string? description = null) where T : struct => _meter.CreateCounter<T>(name, null, description);
    public UpDownCounter<T> CreateUpDownCounter<T>(string name, string? description = null) where T : struct => _meter.CreateUpDownCounter<T>(name, null, description);
    public Histogram<T> CreateHistogram<T>(string name, string? description = null) where T : struct => _meter.CreateHistogram<T>(name, null, description);
    public ObservableGauge<T> CreateObservableGauge<T>(string name, Func<T> observeValue, string? unit = null, string? description = null) where T : struct => _meter.CreateObservableGauge(name, observeValue, unit, description);
    public ObservableGauge<T> CreateObservableGauge<T>(string name, Func<IEnumerable<Measurement<T>>> observeValue, string? unit = null, string? description = null) where T : struct => _meter.CreateObservableGauge(name, observeValue, unit, description);
    public ObservableGauge<T> CreateObservableGauge<T>(string name, Func<Measurement<T>> observeValue, string? unit = null, string? description = null) where T : struct => _meter.CreateObservableGauge(name, observeValue, unit, description);
}
