// Stand-in for Vostok.ClusterClient.Core (not served by any registry): per-call parameters (strategy, priority, properties).
using Vostok.Clusterclient.Core.Strategies;

namespace Vostok.Clusterclient.Core.Model;

public enum RequestPriority
{
    Critical,
    Ordinary,
    Sheddable
}

public class RequestParameters
{
    public static readonly RequestParameters Empty = new();

    public RequestParameters(IRequestStrategy strategy = null, RequestPriority? priority = null, TimeSpan? connectionTimeout = null,
        IReadOnlyDictionary<string, object> properties = null)
    {
        Strategy = strategy;
        Priority = priority;
        ConnectionTimeout = connectionTimeout;
        Properties = properties ?? new Dictionary<string, object>();
    }

    public IRequestStrategy Strategy { get; }
    public RequestPriority? Priority { get; }
    public TimeSpan? ConnectionTimeout { get; }
    public IReadOnlyDictionary<string, object> Properties { get; }

    public RequestParameters WithStrategy(IRequestStrategy strategy) => new(strategy, Priority, ConnectionTimeout, Properties);

    public RequestParameters WithPriority(RequestPriority? priority) => new(Strategy, priority, ConnectionTimeout, Properties);

    public RequestParameters WithConnectionTimeout(TimeSpan? connectionTimeout) => new(Strategy, Priority, connectionTimeout, Properties);

    public RequestParameters WithProperty(string key, object value) =>
        new(Strategy, Priority, ConnectionTimeout, new Dictionary<string, object>(Properties) {[key] = value});
}
