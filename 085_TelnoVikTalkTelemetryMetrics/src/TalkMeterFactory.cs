/*
 * Wraps a single Meter obtained from IMeterFactory and creates every instrument on it. The meter
 * is named by the configured Prefix, or "Application" when empty, which is the same name
 * ConfigureTalkExporters subscribes to, so these instruments are exported. Counter, histogram and
 * up-down counter instruments are created with no unit. The gauge overloads differ only in whether
 * the callback returns a value, a measurement or several measurements.
 */
using System.Diagnostics.Metrics;

using TelnoVik.Talk.TelemetryMetrics.Configuration;

namespace TelnoVik.Talk.TelemetryMetrics;

internal class TalkMeterFactory : ITalkMeterFactory
{
    public TalkMeterFactory(IMeterFactory meterFactory, TelemetryConfiguration configuration)
    {
        // Using IMeterFactory ties the meter's lifetime to the factory rather than to this class.
        _meter = meterFactory.Create(string.IsNullOrEmpty(configuration.Prefix) ? "Application" : configuration.Prefix);
    }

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
        // The second argument is the unit, deliberately passed as null.
        return _meter.CreateCounter<T>(name, null, description);
    }

    public Histogram<T> CreateHistogram<T>(string name, string? description = null) where T : struct
    {
        return _meter.CreateHistogram<T>(name, null, description);
    }

    public UpDownCounter<T> CreateUpDownCounter<T>(string name, string? description = null) where T : struct
    {
        return _meter.CreateUpDownCounter<T>(name, null, description);
    }

    private readonly Meter _meter;
}
