// Stand-in for Backyard.Telemetry.ITelemetryClient (not served by any registry): sends metrics; the Graphite
// module (stubs/Backyard.Telemetry.Graphite) gives the implementation. SendTiming as 057's monitors call it.
namespace Backyard.Telemetry;

public interface ITelemetryClient
{
    void Send(Metric metric);
}

public static class TelemetryClientExtensions
{
    public static void SendTiming(this ITelemetryClient client, string metricPrefix, string key, long value, IList<MetricTag> tags = null)
    {
        client.SendTiming(metricPrefix, key, (double)value, tags);
    }

    public static void SendTiming(this ITelemetryClient client, string metricPrefix, string key, double value, IList<MetricTag> tags = null)
    {
        client.Send(new Metric { MetricPrefix = metricPrefix, Key = key, Type = MetricType.Timing, Value = value, Tags = tags });
    }
}
