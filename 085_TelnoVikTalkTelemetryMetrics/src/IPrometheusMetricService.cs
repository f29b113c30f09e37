using System.Diagnostics.Metrics;

namespace TelnoVik.Talk.TelemetryMetrics;

/// <summary>
/// Creates the instruments that the Prometheus sender and the services record into, all on one meter.
/// </summary>
public interface IPrometheusMetricService
{
    ObservableGauge<T> CreateObservableGauge<T>(string name, Func<T> observeValue, string? unit = null, string? description = null) where T : struct;

    ObservableGauge<T> CreateObservableGauge<T>(string name, Func<Measurement<T>> observeValue, string? unit = null, string? description = null) where T : struct;

    ObservableGauge<T> CreateObservableGauge<T>(string name, Func<IEnumerable<Measurement<T>>> observeValue, string? unit = null, string? description = null) where T : struct;

    Counter<T> CreateCounter<T>(string name, string? description = null) where T : struct;

    Histogram<T> CreateHistogram<T>(string name, string? description = null) where T : struct;
}
