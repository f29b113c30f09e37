// Stand-in for Vostok.ClusterClient.Core (not served by any registry): request modules, the chain
// every cluster call runs through (built-in stages plus the modules the configuration adds).
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Transport;
using Vostok.Logging.Abstractions;

namespace Vostok.Clusterclient.Core.Modules;

public interface IRequestContext
{
    Request Request { get; set; }
    RequestParameters Parameters { get; set; }
    IRequestTimeBudget Budget { get; }
    ILog Log { get; }
    ITransport Transport { get; set; }
    CancellationToken CancellationToken { get; }
    int MaximumReplicasToUse { get; set; }
}

public interface IRequestModule
{
    Task<ClusterResult> ExecuteAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next);
}

/// <summary>The built-in stages, in the order a call passes them.</summary>
public enum RequestModule
{
    Logging,
    ResponseTransformation,
    ErrorCatching,
    RequestTransformation,
    Throttling,
    RequestValidation,
    Retry,
    ReplicaBudgeting,
    RequestExecution
}

public enum ModulePosition
{
    Before,
    After
}

public class AdHocRequestModule : IRequestModule
{
    private readonly Func<IRequestContext, Func<IRequestContext, Task<ClusterResult>>, Task<ClusterResult>> module;

    public AdHocRequestModule(Func<IRequestContext, Func<IRequestContext, Task<ClusterResult>>, Task<ClusterResult>> module) => this.module = module;

    public Task<ClusterResult> ExecuteAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next) => module(context, next);
}
