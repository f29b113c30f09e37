/*
 * Holds one metric before it becomes an event: a prefix, an action and three variable maps keyed
 * by name. Instances come only from Create, and the setters are private, so the properties keep
 * their first values, though the maps themselves stay mutable.
 */
namespace TelnoVik.Talk.Metrics.Entities;

public class Metric
{
    private Metric(string metricPrefix,
                   string action,
                   Dictionary<string, int>? integerVariables,
                   Dictionary<string, string>? stringVariables,
                   Dictionary<string, object>? jsonVariables)
    {
        MetricPrefix = metricPrefix;
        Action       = action;

        // Null maps become empty ones, so ToMetricEvent can enumerate all three without checks.
        // Non-null maps are stored by reference, not copied, so later changes by the caller show
        // up in the metric.
        IntegerVariables = integerVariables ?? new Dictionary<string, int>();
        StringVariables  = stringVariables  ?? new Dictionary<string, string>();
        JsonVariables    = jsonVariables    ?? new Dictionary<string, object>();
    }

    public string                    MetricPrefix     { get; private set; }
    public string                    Action           { get; private set; }
    public Dictionary<string, int>   IntegerVariables { get; private set; }
    public Dictionary<string, string> StringVariables  { get; private set; }
    public Dictionary<string, object> JsonVariables    { get; private set; }

    public static Metric Create(string                     metricPrefix,
                                string                     action,
                                Dictionary<string, int>?   integerVariables = null,
                                Dictionary<string, string>? stringVariables  = null,
                                Dictionary<string, object>? jsonVariables = null)
    {
        return new Metric(metricPrefix, action, integerVariables, stringVariables, jsonVariables);
    }
}
