// Stand-in for Vostok.ClusterClient.Core (not served by any registry): the cluster client. A call
// runs through the module chain (logging, response transforms, error catching, request transforms,
// validation, retry, execution, plus added modules), asks the cluster provider for replicas (an
// absolute request url is sent as it is), orders them, and lets the request strategy send the
// request through the transport until one replica's answer is accepted.
using System.Diagnostics;
using Vostok.Clusterclient.Core.Misc;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Modules;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Clusterclient.Core.Topology;
using Vostok.Clusterclient.Core.Transport;
using Vostok.Logging.Abstractions;

namespace Vostok.Clusterclient.Core;

public interface IClusterClient
{
    IClusterProvider ClusterProvider { get; }

    Task<ClusterResult> SendAsync(Request request, RequestParameters parameters = null, TimeSpan? timeout = null, CancellationToken cancellationToken = default);
}

public static class IClusterClientExtensions
{
    public static Task<ClusterResult> SendAsync(this IClusterClient client, Request request, TimeSpan? timeout = null, IRequestStrategy strategy = null,
        CancellationToken cancellationToken = default) =>
        client.SendAsync(request, new RequestParameters(strategy), timeout, cancellationToken);
}

public class ClusterClient : IClusterClient
{
    private readonly IClusterClientConfiguration config;
    private readonly ILog log;
    private readonly Func<IRequestContext, Task<ClusterResult>> pipeline;

    public ClusterClient(ILog log, ClusterClientSetup setup)
        : this(log, Configure(log, setup))
    {
    }

    public ClusterClient(ILog log, IClusterClientConfiguration configuration)
    {
        config = configuration ?? throw new ArgumentNullException(nameof(configuration));
        this.log = (log ?? new SilentLog()).ForContext(configuration.TargetServiceName ?? "ClusterClient");
        if (config.Transport == null)
            throw new ClusterClientException("Cluster client has no transport (call SetupUniversalTransport or set Transport).");
        if (config.ClusterProvider == null)
            throw new ClusterClientException("Cluster client has no cluster provider (set ClusterProvider or call SetupExternalUrl).");
        pipeline = BuildPipeline();
    }

    public IClusterProvider ClusterProvider => config.ClusterProvider;

    public Task<ClusterResult> SendAsync(Request request, RequestParameters parameters = null, TimeSpan? timeout = null, CancellationToken cancellationToken = default)
    {
        parameters ??= RequestParameters.Empty;
        if (parameters.Strategy == null)
            parameters = parameters.WithStrategy(config.DefaultRequestStrategy);

        var context = new RequestContext(request, parameters, new RequestTimeBudget(timeout ?? config.DefaultTimeout), log, config.Transport,
            config.MaxReplicasUsedPerRequest, cancellationToken);
        return pipeline(context);
    }

    private static IClusterClientConfiguration Configure(ILog log, ClusterClientSetup setup)
    {
        var configuration = new ClusterClientConfiguration(log);
        setup?.Invoke(configuration);
        return configuration;
    }

    private Func<IRequestContext, Task<ClusterResult>> BuildPipeline()
    {
        var builtIn = new (RequestModule stage, IRequestModule module)[]
        {
            (RequestModule.Logging, new AdHocRequestModule(LogAsync)),
            (RequestModule.ResponseTransformation, new AdHocRequestModule(TransformResponseAsync)),
            (RequestModule.ErrorCatching, new AdHocRequestModule(CatchErrorsAsync)),
            (RequestModule.RequestTransformation, new AdHocRequestModule(TransformRequestAsync)),
            (RequestModule.Throttling, null),
            (RequestModule.RequestValidation, new AdHocRequestModule(ValidateAsync)),
            (RequestModule.Retry, new AdHocRequestModule(RetryAsync)),
            (RequestModule.ReplicaBudgeting, null),
        };

        var modules = new List<IRequestModule>();
        foreach (var (stage, module) in builtIn)
        {
            modules.AddRange(config.Modules.Where(m => m.related == stage && m.position == ModulePosition.Before).Select(m => m.module));
            if (module != null)
                modules.Add(module);
            modules.AddRange(config.Modules.Where(m => m.related == stage && m.position == ModulePosition.After).Select(m => m.module));
        }

        modules.AddRange(config.Modules.Where(m => m.related == RequestModule.RequestExecution && m.position == ModulePosition.Before).Select(m => m.module));

        Func<IRequestContext, Task<ClusterResult>> next = ExecuteAsync;
        for (var i = modules.Count - 1; i >= 0; i--)
        {
            var module = modules[i];
            var following = next;
            next = ctx => module.ExecuteAsync(ctx, following);
        }

        return next;
    }

    private async Task<ClusterResult> LogAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
    {
        // Only LoggingMode is read here, so the LogRequestDetails, LogResultDetails,
        // LogReplicaRequests and LogReplicaResults switches of LoggingOptions have no effect in
        // this stub, whereas the library's logging checks them to decide which request, result and
        // replica messages to write.
        var mode = config.Logging.LoggingMode;
        if (mode == LoggingMode.Detailed)
            context.Log.Info("Sending request '{Request}' to '{Target}'. Timeout = {Timeout}. Strategy = '{Strategy}'.",
                context.Request, config.TargetServiceName, context.Budget.Total, context.Parameters.Strategy);

        var result = await next(context).ConfigureAwait(false);

        if (mode == LoggingMode.SingleVerboseMessage)
            context.Log.Info("Request '{Request}' to '{Target}' finished in {Elapsed} with status '{Status}', code {Code}, replicas: {Replicas}.",
                context.Request, config.TargetServiceName, context.Budget.Elapsed, result.Status, result.Response.Code,
                string.Join(", ", result.ReplicaResults.Select(r => $"{r.Replica} {(int)r.Response.Code} {r.Verdict}")));
        else if (result.Status == ClusterResultStatus.Success)
            context.Log.Info("Request '{Request}' to '{Target}' succeeded in {Elapsed} with code {Code}.",
                context.Request, config.TargetServiceName, context.Budget.Elapsed, result.Response.Code);
        else
            context.Log.Warn("Request '{Request}' to '{Target}' failed in {Elapsed} with status '{Status}', code {Code}.",
                context.Request, config.TargetServiceName, context.Budget.Elapsed, result.Status, result.Response.Code);
        return result;
    }

    private async Task<ClusterResult> TransformResponseAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
    {
        var result = await next(context).ConfigureAwait(false);
        if (config.ResponseTransforms.Count == 0)
            return result;
        var response = config.ResponseTransforms.Aggregate(result.Response, (r, t) => t.Transform(r));
        return new ClusterResult(result.Status, result.ReplicaResults, response, result.Request);
    }

    private async Task<ClusterResult> CatchErrorsAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
    {
        try
        {
            return await next(context).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (context.CancellationToken.IsCancellationRequested)
        {
            return ClusterResult.Canceled(context.Request);
        }
        catch (Exception error)
        {
            context.Log.Error(error, "Unexpected failure during request '{Request}'.", context.Request);
            return ClusterResult.UnexpectedException(context.Request);
        }
    }

    private Task<ClusterResult> TransformRequestAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
    {
        foreach (var transform in config.RequestTransforms)
            context.Request = transform.Transform(context.Request);
        return next(context);
    }

    private Task<ClusterResult> ValidateAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
    {
        var request = context.Request;
        if (request?.Url == null || string.IsNullOrEmpty(request.Method) || context.Budget.Total < TimeSpan.Zero)
        {
            context.Log.Error("Request is not valid: '{Request}'.", request);
            return Task.FromResult(ClusterResult.IncorrectArguments(request));
        }

        return next(context);
    }

    private async Task<ClusterResult> RetryAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
    {
        var attempts = Math.Max(1, config.RetryStrategy.AttemptsCount);
        for (var attempt = 1;; attempt++)
        {
            var result = await next(context).ConfigureAwait(false);
            if (result.Status == ClusterResultStatus.Success || result.Status == ClusterResultStatus.Canceled ||
                result.Status == ClusterResultStatus.IncorrectArguments || attempt >= attempts || context.Budget.HasExpired ||
                !config.RetryPolicy.NeedToRetry(context.Request, context.Parameters, result.ReplicaResults))
                return result;
            var delay = config.RetryStrategy.GetRetryDelay(attempt);
            if (delay >= context.Budget.Remaining)
                return result;
            if (delay > TimeSpan.Zero)
                await Task.Delay(delay, context.CancellationToken).ConfigureAwait(false);
        }
    }

    private async Task<ClusterResult> ExecuteAsync(IRequestContext context)
    {
        var request = context.Request;
        if (context.Budget.HasExpired)
            return ClusterResult.TimeExpired(request);

        IList<Uri> replicas;
        Request relativeRequest;
        if (request.Url.IsAbsoluteUri)
        {
            replicas = new[] {request.Url};
            relativeRequest = request.WithUrl(new Uri(string.Empty, UriKind.Relative));
        }
        else
        {
            replicas = config.ClusterProvider.GetCluster();
            relativeRequest = request;
        }

        if (replicas == null || replicas.Count == 0)
        {
            context.Log.Warn("No replicas were resolved for '{Target}'.", config.TargetServiceName);
            return ClusterResult.ReplicasNotFound(request);
        }

        var ordered = config.ReplicaOrdering.Order(replicas, request, context.Parameters).Take(Math.Max(1, context.MaximumReplicasToUse)).ToList();
        var sender = new ReplicaSender(this, context);
        var accepted = await context.Parameters.Strategy.SendAsync(relativeRequest, context.Parameters, sender, context.Budget, ordered, ordered.Count,
            context.CancellationToken).ConfigureAwait(false);

        var results = sender.Results;
        if (accepted != null)
            return new ClusterResult(ClusterResultStatus.Success, results, accepted.Response, request);
        if (context.CancellationToken.IsCancellationRequested)
            return new ClusterResult(ClusterResultStatus.Canceled, results, null, request);
        if (context.Budget.HasExpired)
            return new ClusterResult(ClusterResultStatus.TimeExpired, results, Response.Timeout, request);
        return new ClusterResult(ClusterResultStatus.ReplicasExhausted, results, SelectBest(results), request);
    }

    private static Response SelectBest(IList<ReplicaResult> results) =>
        results.OrderBy(r => r.Response.Code.IsNetworkError() || r.Response.Code == ResponseCode.Unknown ? 1 : 0).Select(r => r.Response).FirstOrDefault();

    internal static Uri Merge(Uri replica, Uri relative, bool deduplicate)
    {
        var path = relative.OriginalString;
        if (string.IsNullOrEmpty(path))
            return replica;
        var baseUrl = replica.OriginalString.TrimEnd('/');
        path = path.TrimStart('/');
        if (deduplicate)
        {
            var basePath = replica.AbsolutePath.Trim('/');
            if (basePath.Length > 0 && (path == basePath || path.StartsWith(basePath + "/") || path.StartsWith(basePath + "?")))
                path = path.Substring(basePath.Length).TrimStart('/');
        }

        if (path.Length == 0)
            return new Uri(baseUrl, UriKind.Absolute);
        return new Uri(path.StartsWith("?") ? baseUrl + path : baseUrl + "/" + path, UriKind.Absolute);
    }

    private Response Verdict(Response response, out ResponseVerdict verdict)
    {
        verdict = ResponseVerdict.DontKnow;
        foreach (var criterion in config.ResponseCriteria)
        {
            verdict = criterion(response);
            if (verdict != ResponseVerdict.DontKnow)
                break;
        }

        return response;
    }

    private class ReplicaSender : IRequestSender
    {
        private readonly ClusterClient client;
        private readonly IRequestContext context;
        private readonly List<ReplicaResult> results = new();

        public ReplicaSender(ClusterClient client, IRequestContext context)
        {
            this.client = client;
            this.context = context;
        }

        public IList<ReplicaResult> Results
        {
            get
            {
                lock (results)
                    return results.ToList();
            }
        }

        public async Task<ReplicaResult> SendToReplicaAsync(Uri replica, Request request, TimeSpan? connectionTimeout, TimeSpan timeout, CancellationToken cancellationToken)
        {
            var absolute = request.WithUrl(Merge(replica, request.Url, client.config.DeduplicateRequestUrl));
            var watch = Stopwatch.StartNew();
            Response response;
            try
            {
                response = await context.Transport.SendAsync(absolute, connectionTimeout, timeout, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                response = cancellationToken.IsCancellationRequested ? new Response(ResponseCode.Canceled) : new Response(ResponseCode.RequestTimeout);
            }
            catch (Exception error)
            {
                context.Log.Warn(error, "Request to replica '{Replica}' failed.", replica);
                response = new Response(ResponseCode.UnknownFailure);
            }

            client.Verdict(response, out var verdict);
            if (response.Code == ResponseCode.Canceled)
                verdict = ResponseVerdict.DontKnow;
            var result = new ReplicaResult(replica, response, verdict, watch.Elapsed);
            if (client.config.Logging.LoggingMode == LoggingMode.Detailed)
                context.Log.Info("Replica '{Replica}' answered {Code} in {Elapsed} ({Verdict}).", replica, (int)response.Code, watch.Elapsed, verdict);
            client.config.ReplicaOrdering.Learn(result);
            lock (results)
                results.Add(result);
            return result;
        }
    }

    private class RequestContext : IRequestContext
    {
        public RequestContext(Request request, RequestParameters parameters, IRequestTimeBudget budget, ILog log, ITransport transport,
            int maximumReplicasToUse, CancellationToken cancellationToken)
        {
            Request = request;
            Parameters = parameters;
            Budget = budget;
            Log = log;
            Transport = transport;
            MaximumReplicasToUse = maximumReplicasToUse;
            CancellationToken = cancellationToken;
        }

        public Request Request { get; set; }
        public RequestParameters Parameters { get; set; }
        public IRequestTimeBudget Budget { get; }
        public ILog Log { get; }
        public ITransport Transport { get; set; }
        public CancellationToken CancellationToken { get; }
        public int MaximumReplicasToUse { get; set; }
    }
}
