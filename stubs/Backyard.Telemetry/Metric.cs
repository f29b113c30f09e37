// Stand-in for Backyard.Telemetry (not served by any registry): the metric model the parts send through
// ITelemetryClient (085 BackyardGraphiteMetricsSender, 057 monitors).
namespace Backyard.Telemetry;

public enum MetricType
{
    Timing,
    Increment,
    Decrement,
    /// <summary>A current value (085's TelemetryMetricType.Number), sent as it is.</summary>
    Number
}

public class MetricTag
{
    public MetricTag(string key, string value, bool useInPath = false)
    {
        Key = key;
        Value = value;
        UseInPath = useInPath;
    }

    public string Key { get; }
    public string Value { get; }

    /// <summary>True: the value becomes a segment of the metric path; false: it is sent as a tag.</summary>
    public bool UseInPath { get; }
}

public class Metric
{
    public string MetricPrefix { get; set; }
    public string Key { get; set; }
    public MetricType Type { get; set; }
    public double Value { get; set; }
    public IList<MetricTag> Tags { get; set; }
}
