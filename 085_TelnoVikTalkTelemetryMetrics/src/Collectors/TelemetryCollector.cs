/*
 * Combines one counter collector and one timer collector behind a single prefix, so callers add
 * counts and time operations through one object and read both back as one metric sequence. The
 * nested subclasses hand their key naming back to this class's two abstract ToKey overloads, so a
 * derived type names both kinds of key in one place.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.Talk.TelemetryMetrics.Collectors;

public abstract class TelemetryCollector<TCounter, TTimer>
    where TCounter : struct
    where TTimer : struct
{
    protected TelemetryCollector(string prefix)
    {
        // Both inner collectors keep a reference to this object, but they call its ToKey overloads
        // only while ToMetrics is being enumerated, never during construction.
        _counterCollector = new CounterTelemetryCollector(prefix, this);
        _timerCollector = new TimerTelemetryCollector(prefix, this);
    }

    public void Add(TCounter counter, long value)
    {
        _counterCollector.Add(counter, value);
    }

    public IDisposable Measure(TTimer timer)
    {
        return _timerCollector.Measure(timer);
    }

    /// <summary>
    /// Counter metrics come first, then timer metrics. The sequence is lazy, so neither collector
    /// is read until it is enumerated.
    /// </summary>
    public IEnumerable<TelemetryMetric> ToMetrics()
    {
        foreach (var telemetryMetric in _counterCollector.ToMetrics())
            yield return telemetryMetric;
        foreach (var telemetryMetric in _timerCollector.ToMetrics())
            yield return telemetryMetric;
    }

    protected abstract string ToKey(TCounter counter);
    protected abstract string ToKey(TTimer timer);

    private readonly CounterTelemetryCollector _counterCollector;
    private readonly TimerTelemetryCollector _timerCollector;

    private class CounterTelemetryCollector : Collectors.CounterTelemetryCollector<TCounter>
    {
        public CounterTelemetryCollector(string prefix, TelemetryCollector<TCounter, TTimer> composeCollector)
            : base(prefix)
        {
            this.composeCollector = composeCollector;
        }

        protected override string ToKey(TCounter counter)
        {
            return composeCollector.ToKey(counter);
        }

        private readonly TelemetryCollector<TCounter, TTimer> composeCollector;
    }

    private class TimerTelemetryCollector : Collectors.TimerTelemetryCollector<TTimer>
    {
        public TimerTelemetryCollector(string prefix, TelemetryCollector<TCounter, TTimer> composeCollector)
            : base(prefix)
        {
            this.composeCollector = composeCollector;
        }

        protected override string ToKey(TTimer timer)
        {
            return composeCollector.ToKey(timer);
        }

        private readonly TelemetryCollector<TCounter, TTimer> composeCollector;
    }
}
