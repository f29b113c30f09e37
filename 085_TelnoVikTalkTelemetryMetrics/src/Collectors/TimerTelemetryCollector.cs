/*
 * Keeps one Stopwatch per timer key and reports each one's total elapsed milliseconds as a Timing
 * metric under the prefix. Measure starts the key's stopwatch and returns a handle whose Dispose
 * stops it, so repeated measurements of the same key add up rather than replace each other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelnoVik.Talk.TelemetryMetrics.Collectors;

public abstract class TimerTelemetryCollector<TTimer>
    where TTimer : struct
{
    protected TimerTelemetryCollector(string prefix)
    {
        this.prefix = prefix;
        _timers = new Dictionary<TTimer, Stopwatch>();
    }

    public IDisposable Measure(TTimer timer)
    {
        ref var stopwatch = ref CollectionsMarshal.GetValueRefOrNullRef(_timers, timer);
        if (Unsafe.IsNullRef(ref stopwatch))
        {
            var newStopwatch = new Stopwatch();
            _timers.Add(timer, newStopwatch);
            return new StopwatchDisposer(newStopwatch);
        }

        // A second Measure on a key that is still running gets a handle to the same stopwatch.
        // Start on a running Stopwatch has no effect, and the first Dispose stops it for both
        // handles.
        return new StopwatchDisposer(stopwatch);
    }

    public IEnumerable<TelemetryMetric> ToMetrics()
    {
        foreach (var (timer, stopwatch) in _timers)
            yield return TelemetryMetric.Create(
                prefix,
                ToKey(timer),
                stopwatch.ElapsedMilliseconds,
                TelemetryMetricType.Timing,
                null);
    }

    protected abstract string ToKey(TTimer timer);

    private string prefix;
    private readonly Dictionary<TTimer, Stopwatch> _timers;

    private class StopwatchDisposer : IDisposable
    {
        public StopwatchDisposer(Stopwatch stopwatch)
        {
            _stopwatch = stopwatch;
            _stopwatch.Start();
        }

        public void Dispose()
        {
            _stopwatch.Stop();
        }

        private readonly Stopwatch _stopwatch;
    }
}
