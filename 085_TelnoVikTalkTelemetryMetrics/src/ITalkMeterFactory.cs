/*
 * Factory contract for creating System.Diagnostics.Metrics instruments: counters, up-down
 * counters, histograms and observable gauges, each limited to struct value types. The three gauge
 * overloads differ only in the shape of their callback: a single value, a single Measurement with
 * its tags, or a sequence of Measurements for several tagged series per observation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;

namespace TelnoVik.Talk.TelemetryMetrics;

public interface ITalkMeterFactory
{
    Counter<T> CreateCounter<T>(
        string name,
        string? description = null)
        where T : struct;

    UpDownCounter<T> CreateUpDownCounter<T>(
        string name,
        string? description = null)
        where T : struct;

    Histogram<T> CreateHistogram<T>(
        string name,
        string? description = null)
        where T : struct;

    ObservableGauge<T> CreateObservableGauge<T>(
        string name,
        Func<T> observeValue,
        string? unit = null,
        string? description = null)
        where T : struct;

    ObservableGauge<T> CreateObservableGauge<T>(
        string name,
        Func<IEnumerable<Measurement<T>>> observeValue,
        string? unit = null,
        string? description = null)
        where T : struct;

    ObservableGauge<T> CreateObservableGauge<T>(
        string name,
        Func<Measurement<T>> observeValue,
        string? unit = null,
        string? description = null)
        where T : struct;
}
