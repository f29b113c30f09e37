/*
 * Sums long values per counter key in a dictionary and reports each sum as an Increment metric
 * under the collector's prefix. Subclasses only map a key to its name. Totals are never cleared,
 * so each ToMetrics call reports cumulative sums.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelnoVik.Talk.TelemetryMetrics.Collectors;

public abstract class CounterTelemetryCollector<TCounter>
    where TCounter : struct
{
    protected CounterTelemetryCollector(string prefix)
    {
        this.prefix = prefix;
        _counters = new Dictionary<TCounter, long>();
    }

    public void Add(TCounter counter, long value)
    {
        // Only one lookup is made. An existing key is summed in place through the returned
        // reference, so Add(k, 3) then Add(k, 4) leaves 7. A new key is inserted with its first
        // value.
        ref var counterValue = ref CollectionsMarshal.GetValueRefOrNullRef(_counters, counter);
        if (Unsafe.IsNullRef(ref counterValue))
            _counters.Add(counter, value);
        else
            counterValue += value;
    }

    public IEnumerable<TelemetryMetric> ToMetrics()
    {
        foreach (var (counter, value) in _counters)
            yield return TelemetryMetric.Create(
                prefix,
                ToKey(counter),
                value,
                TelemetryMetricType.Increment,
                null);
    }

    protected abstract string ToKey(TCounter counter);

    private string prefix;
    private readonly Dictionary<TCounter, long> _counters;
}
