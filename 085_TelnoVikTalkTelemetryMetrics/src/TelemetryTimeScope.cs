/*
 * Disposable timing scope: the stopwatch starts at Create, and Dispose sends a Timing metric with
 * the elapsed milliseconds through the service.
 */
using System.Diagnostics;

namespace TelnoVik.Talk.TelemetryMetrics;

public class TelemetryTimeScope : IDisposable
{
    public static TelemetryTimeScope Create(ITelemetryMetricsService service, string metricPrefix, string key)
    {
        return new TelemetryTimeScope(service, metricPrefix, key);
    }

    private TelemetryTimeScope(ITelemetryMetricsService service, string metricPrefix, string key)
    {
        _service = service;
        _metricPrefix = metricPrefix;
        _key = key;
        _timer = Stopwatch.StartNew();
    }

    public void Dispose()
    {
        _timer.Stop();
        // Elapsed milliseconds are cast to int before being widened into the long Value, and every
        // Dispose call sends another metric.
        _service.Send(TelemetryMetric.Create(_metricPrefix, _key, (int)_timer.ElapsedMilliseconds, TelemetryMetricType.Timing));
    }

    private readonly ITelemetryMetricsService _service;
    private readonly string _metricPrefix;
    private readonly string _key;
    private readonly Stopwatch _timer;
}
