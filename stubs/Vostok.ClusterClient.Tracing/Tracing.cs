// Stand-in for Vostok.ClusterClient.Tracing (not served by any registry) and the cluster-client
// setup of Vostok.Telemetry.Kontur: every call runs in a client span of the tracer, and the trace
// context goes to the replica in the Trace-Id / Trace-Context headers.
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Modules;
using Vostok.Tracing.Abstractions;

namespace Vostok.Clusterclient.Tracing
{
    public static class IClusterClientConfigurationExtensions
    {
        public static void SetupDistributedTracing(this IClusterClientConfiguration configuration, ITracer tracer) =>
            configuration.AddRequestModule(new TracingModule(tracer, configuration.TargetServiceName), RequestModule.Logging, ModulePosition.Before);
    }

    internal class TracingModule : IRequestModule
    {
        private readonly ITracer tracer;
        private readonly string target;

        public TracingModule(ITracer tracer, string target)
        {
            this.tracer = tracer ?? throw new ArgumentNullException(nameof(tracer));
            this.target = target;
        }

        public async Task<ClusterResult> ExecuteAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
        {
            using var span = tracer.BeginSpan();
            span.SetAnnotation("kind", "cluster-request");
            span.SetAnnotation("http.request.method", context.Request.Method);
            span.SetAnnotation("http.request.url", context.Request.Url.ToString());
            span.SetAnnotation("http.cluster.name", target);
            var trace = tracer.CurrentContext;
            if (trace != null)
                context.Request = context.Request.WithHeader("Trace-Id", trace.TraceId.ToString()).WithHeader("Trace-Context", trace.ToString());
            var result = await next(context).ConfigureAwait(false);
            span.SetAnnotation("http.cluster.status", result.Status.ToString());
            span.SetAnnotation("http.response.code", (int)result.Response.Code);
            return result;
        }
    }
}

namespace Vostok.Telemetry.Kontur
{
    using Vostok.Clusterclient.Tracing;

    public static class KonturClusterClientTracingExtensions
    {
        /// <summary>Distributed tracing with the process-wide Kontur tracer.</summary>
        public static void SetupDistributedKonturTracing(this IClusterClientConfiguration configuration) =>
            configuration.SetupDistributedTracing(KonturTracerProvider.Get());
    }
}
