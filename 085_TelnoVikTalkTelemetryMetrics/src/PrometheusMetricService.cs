/*
 * Wraps one Meter, named by the configured prefix, and creates counters, histograms and observable
 * gauges on it, so every instrument made through this service reports under that single meter.
 */
using System.Diagnostics.Metrics;

using TelnoVik.Talk.TelemetryMetrics.Configuration;

namespace TelnoVik.Talk.TelemetryMetrics;

internal class PrometheusMetricService : IPrometheusMetricService
{
    private readonly Meter _meter;

    /// <summary>
    /// The meter is created once here, and the configuration's Prefix becomes the meter name for
    /// all later instruments.
    /// </summary>
    public PrometheusMetricService(IMeterFactory meterFactory, PrometheusConfiguration configuration)
    {
        _meter = meterFactory.Create(configuration.Prefix);
    }

    /// <summary>
    /// Observable gauges take a callback that a listener invokes at collection time; these
    /// overloads accept one plain value, one tagged measurement, or several measurements.
    /// </summary>
    public ObservableGauge<T> CreateObservableGauge<T>(string name, Func<T> observeValue, string? unit = null, string? description = null) where T : struct
    {
        return _meter.CreateObservableGauge(name, observeValue, unit, description);
    }

    public ObservableGauge<T> CreateObservableGauge<T>(string name, Func<Measurement<T>> observeValue, string? unit = null, string? description = null) where T : struct
    {
        return _meter.CreateObservableGauge(name, observeValue, unit, description);
    }

    public ObservableGauge<T> CreateObservableGauge<T>(string name, Func<IEnumerable<Measurement<T>>> observeValue, string? unit = null, string? description = null) where T : struct
    {
        return _meter.CreateObservableGauge(name, observeValue, unit, description);
    }

    public Counter<T> CreateCounter<T>(string name, string? description = null) where T : struct
    {
        return _meter.CreateCounter<T>(name, description: description);
    }

    public Histogram<T> CreateHistogram<T>(string name, string? description = null) where T : struct
    {
        return _meter.CreateHistogram<T>(name, description: description);
    }
}
