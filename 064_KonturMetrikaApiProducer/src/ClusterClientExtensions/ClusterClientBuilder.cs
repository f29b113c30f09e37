/*
 * Builds a Vostok cluster client from choices recorded by chained calls. Topology and transport
 * are stored as delegates; tracer, strategy and timeout are stored as values. Build applies all of
 * them in one configuration callback. Each Use call replaces the earlier choice of its kind, so
 * the last of UseSingular and UseEndpoint wins. Nothing reaches a client until Build, and each
 * Build makes a new client from the current state.
 */
using System;
using System.Net;
using System.Net.Http;
using Kontur.Metrika.Api.Producer.Transport;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Clusterclient.Singular;
using Vostok.Clusterclient.Tracing;
using Vostok.Clusterclient.Transport;
using Vostok.Logging.Abstractions;
using Vostok.Logging.Tracing;
using Vostok.Telemetry.Kontur;
using Vostok.Tracing;
using Vostok.Tracing.Abstractions;
using Vostok.Tracing.Kontur;

namespace Kontur.Metrika.Api.ClusterClientExtensions
{
    /// <summary>
    /// Collects the cluster client's setup step by step; Build makes the client.
    /// </summary>
    internal class ClusterClientBuilder
    {
        private readonly ILog log;
        /// <summary>
        /// Null until UseSingular or UseEndpoint is called; Build then skips the topology step.
        /// </summary>
        private Action<IClusterClientConfiguration> setupTopology;
        private Action<IClusterClientConfiguration> setupTransport;
        /// <summary>
        /// Null unless a tracer method was called; it decides both log enrichment and distributed
        /// tracing setup in Build.
        /// </summary>
        private ITracer tracer;
        private IRequestStrategy strategy;
        /// <summary>
        /// Null keeps the cluster client's default timeout.
        /// </summary>
        private TimeSpan? timeout;

        private ClusterClientBuilder(ILog log)
        {
            this.log = log;
        }

        /// <summary>
        /// The log is fixed here and feeds both the built client and UseNoSpanTracer.
        /// </summary>
        public static ClusterClientBuilder Start(ILog log) => new ClusterClientBuilder(log);

        /// <summary>
        /// The replicas are those of the named service.
        /// </summary>
        public ClusterClientBuilder UseSingular(string serviceName)
        {
            setupTopology = s => s.SetupSingular(new SingularClientSettings(serviceName));
            return this;
        }

        public ClusterClientBuilder UseEndpoint(Uri endpoint)
        {
            setupTopology = s => s.SetupExternalUrl(endpoint);
            return this;
        }

        public ClusterClientBuilder UseKonturTracer()
        {
            tracer = KonturTracerProvider.Get();
            return this;
        }

        /// <summary>
        /// Trace properties still go to the log and the requests; the spans themselves are dropped.
        /// </summary>
        public ClusterClientBuilder UseNoSpanTracer()
        {
            tracer = new KonturTracer(new TracerSettings(new DevNullSpanSender()), log);
            return this;
        }

        public ClusterClientBuilder UseUniversalTransport()
        {
            setupTransport = s => s.SetupUniversalTransport();
            return this;
        }

        /// <summary>
        /// Requests go through the given proxy.
        /// </summary>
        public ClusterClientBuilder UseUniversalTransport(IWebProxy proxy)
        {
            // An infinite HttpClient timeout leaves time limits to the cluster client; otherwise
            // HttpClient's default 100-second limit would also cut requests.
            setupTransport = s => s.Transport = new StandardHttpClientTransport(
                new HttpClient(new HttpClientHandler {Proxy = proxy, UseProxy = true}) {Timeout = System.Threading.Timeout.InfiniteTimeSpan});
            return this;
        }

        public ClusterClientBuilder UseSequentialStrategy()
        {
            strategy = Strategy.Sequential1;
            return this;
        }

        public ClusterClientBuilder UseDefaultTimeout(TimeSpan defaultTimeout)
        {
            timeout = defaultTimeout;
            return this;
        }

        public IClusterClient Build()
        {
            // With a tracer, log events also carry the current trace properties.
            var clientLog = tracer == null ? log : log.WithTracingProperties(tracer);
            return new global::Vostok.Clusterclient.Core.ClusterClient(clientLog, s =>
            {
                // Topology is set before transport and tracing; any step not chosen is skipped, so
                // the library defaults stay.
                setupTopology?.Invoke(s);
                setupTransport?.Invoke(s);
                if (tracer != null)
                    s.SetupDistributedTracing(tracer);
                if (strategy != null)
                    s.DefaultRequestStrategy = strategy;
                if (timeout.HasValue)
                    s.DefaultTimeout = timeout.Value;
            });
        }
    }
}
