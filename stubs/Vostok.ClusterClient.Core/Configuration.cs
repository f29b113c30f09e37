// Stand-in for Vostok.ClusterClient.Core (not served by any registry): the configuration a cluster
// client is built from, and the setup extensions the callers use.
using Vostok.Clusterclient.Core.Misc;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Modules;
using Vostok.Clusterclient.Core.Ordering;
using Vostok.Clusterclient.Core.Ordering.Storage;
using Vostok.Clusterclient.Core.Ordering.Weighed;
using Vostok.Clusterclient.Core.Retry;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Clusterclient.Core.Topology;
using Vostok.Clusterclient.Core.Transforms;
using Vostok.Clusterclient.Core.Transport;
using Vostok.Logging.Abstractions;

namespace Vostok.Clusterclient.Core;

public delegate void ClusterClientSetup(IClusterClientConfiguration configuration);

public interface IClusterClientConfiguration
{
    ILog Log { get; }
    ITransport Transport { get; set; }
    IClusterProvider ClusterProvider { get; set; }
    IReplicaOrdering ReplicaOrdering { get; set; }
    ReplicaStorageScope ReplicaStorageScope { get; set; }
    IRequestStrategy DefaultRequestStrategy { get; set; }
    TimeSpan DefaultTimeout { get; set; }
    int MaxReplicasUsedPerRequest { get; set; }
    bool DeduplicateRequestUrl { get; set; }
    string TargetServiceName { get; set; }
    string TargetEnvironment { get; set; }
    LoggingOptions Logging { get; set; }
    List<IRequestTransform> RequestTransforms { get; set; }
    List<IResponseTransform> ResponseTransforms { get; set; }
    List<(IRequestModule module, RequestModule related, ModulePosition position)> Modules { get; }
    IRetryPolicy RetryPolicy { get; set; }
    IRetryStrategy RetryStrategy { get; set; }
    /// <summary>Gives the verdict on a replica's answer; the first non-DontKnow verdict counts.</summary>
    List<Func<Response, ResponseVerdict>> ResponseCriteria { get; set; }
}

public class ClusterClientConfiguration : IClusterClientConfiguration
{
    public ClusterClientConfiguration(ILog log) => Log = log ?? new SilentLog();

    public ILog Log { get; }
    public ITransport Transport { get; set; }
    public IClusterProvider ClusterProvider { get; set; }
    public IReplicaOrdering ReplicaOrdering { get; set; } = new RandomReplicaOrdering();
    public ReplicaStorageScope ReplicaStorageScope { get; set; } = ReplicaStorageScope.Process;
    public IRequestStrategy DefaultRequestStrategy { get; set; } = Strategy.Forking2;
    public TimeSpan DefaultTimeout { get; set; } = TimeSpan.FromSeconds(30);
    public int MaxReplicasUsedPerRequest { get; set; } = 3;
    public bool DeduplicateRequestUrl { get; set; }
    public string TargetServiceName { get; set; }
    public string TargetEnvironment { get; set; }
    public LoggingOptions Logging { get; set; } = new();
    public List<IRequestTransform> RequestTransforms { get; set; } = new();
    public List<IResponseTransform> ResponseTransforms { get; set; } = new();
    public List<(IRequestModule module, RequestModule related, ModulePosition position)> Modules { get; } = new();
    public IRetryPolicy RetryPolicy { get; set; } = new NeverRetryPolicy();
    public IRetryStrategy RetryStrategy { get; set; } = new ImmediateRetryStrategy(1);
    public List<Func<Response, ResponseVerdict>> ResponseCriteria { get; set; } = new() {ResponseCriteriaDefaults.RejectFailures};
}

public static class ResponseCriteriaDefaults
{
    /// <summary>Network errors, 5xx (but 501), 408, 429 and an unknown code are rejected: another replica may do better. Everything else is accepted.</summary>
    public static ResponseVerdict RejectFailures(Response response)
    {
        var code = response.Code;
        if (code == ResponseCode.Unknown || code.IsNetworkError() || code == ResponseCode.RequestTimeout || code == ResponseCode.TooManyRequests)
            return ResponseVerdict.Reject;
        if (code.IsServerError() && code != ResponseCode.NotImplemented)
            return ResponseVerdict.Reject;
        return ResponseVerdict.Accept;
    }
}

public static class IClusterClientConfigurationExtensions
{
    public static void AddRequestModule(this IClusterClientConfiguration configuration, IRequestModule module,
        RequestModule relatedModule = RequestModule.Logging, ModulePosition position = ModulePosition.After) =>
        configuration.Modules.Add((module, relatedModule, position));

    public static void AddRequestTransform(this IClusterClientConfiguration configuration, IRequestTransform transform) =>
        configuration.RequestTransforms.Add(transform);

    public static void AddResponseTransform(this IClusterClientConfiguration configuration, IResponseTransform transform) =>
        configuration.ResponseTransforms.Add(transform);


    public static void SetupExternalUrl(this IClusterClientConfiguration configuration, Uri url)
    {
        configuration.ClusterProvider = new FixedClusterProvider(url);
        configuration.TargetServiceName ??= url.ToString();
    }

    public static void SetupWeighedReplicaOrdering(this IClusterClientConfiguration configuration, Action<IWeighedReplicaOrderingBuilder> build)
    {
        var builder = new WeighedReplicaOrderingBuilder();
        build(builder);
        configuration.ReplicaOrdering = builder.Build();
    }

    /// <summary>
    /// Client-side throttling: over the last minutesToTrack minutes, once there were minimumRequests calls,
    /// a new call is refused (status Throttled) with probability (requests - criticalRatio * accepts) / (requests + 1),
    /// capped at maximumRejectProbability.
    /// </summary>
    public static void SetupAdaptiveThrottling(this IClusterClientConfiguration configuration, int minutesToTrack = 2, int minimumRequests = 30,
        double criticalRatio = 2.0, double maximumRejectProbability = 0.8) =>
        configuration.AddRequestModule(new AdaptiveThrottlingModule(minutesToTrack, minimumRequests, criticalRatio, maximumRejectProbability),
            RequestModule.Throttling, ModulePosition.Before);

    /// <summary>
    /// Once there were minimumRequests calls in the last minutesToTrack minutes, a call may use more than one
    /// replica only while (replicas used / calls) stays under criticalRatio.
    /// </summary>
    public static void SetupReplicaBudgeting(this IClusterClientConfiguration configuration, int minutesToTrack = 2, int minimumRequests = 30,
        double criticalRatio = 1.2) =>
        configuration.AddRequestModule(new ReplicaBudgetingModule(minutesToTrack, minimumRequests, criticalRatio),
            RequestModule.ReplicaBudgeting, ModulePosition.Before);
}
