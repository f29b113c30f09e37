// Stand-in for Vostok.ClusterClient.Core (not served by any registry): per-call parameters (strategy, priority, properties).
using Vostok.Clusterclient.Core.Strategies;

namespace Vostok.Clusterclient.Core.Model;

public class RequestParameters
{
    public static readonly RequestParameters Empty = new();

    public RequestParameters(IRequestStrategy strategy = null, TimeSpan? connectionTimeout = null, IReadOnlyDictionary<string, object> properties = null)
    {
        Strategy = strategy;
        ConnectionTimeout = connectionTimeout;
        Properties = properties ?? new Dictionary<string, object>();
    }

    public IRequestStrategy Strategy { get; }
    public TimeSpan? ConnectionTimeout { get; }
    public IReadOnlyDictionary<string, object> Properties { get; }

    public RequestParameters WithStrategy(IRequestStrategy strategy) => new(strategy, ConnectionTimeout, Properties);
}
