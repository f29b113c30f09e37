// Stand-in for Vostok.Metrics (not served by any registry): the metric context that metric values are sent to,
// its process-wide provider and a context that drops everything.
namespace Vostok.Metrics;

public sealed record MetricEvent(string Name, double Value, DateTimeOffset Timestamp, IReadOnlyDictionary<string, string> Tags);

public interface IMetricContext
{
    void Send(MetricEvent @event);
}

public class DevNullMetricContext : IMetricContext
{
    public void Send(MetricEvent @event)
    {
    }
}

public static class MetricContextProvider
{
    private static volatile IMetricContext instance;

    public static IMetricContext Get() => instance ?? new DevNullMetricContext();

    public static void Configure(IMetricContext context, bool canOverwrite = false)
    {
        ArgumentNullException.ThrowIfNull(context);
        if (!canOverwrite && instance != null)
            throw new InvalidOperationException("MetricContextProvider is already configured.");
        instance = context;
    }
}
