/*
 * Assembles a pipe client through a fluent builder over a cluster client. By default requests go
 * through singular routing under a fixed service name with a tracer; WithEndpoint swaps that for a
 * single URI with a no-span tracer. Build then adds the transport (with the proxy if one was
 * given), a sequential strategy and a timeout, and wraps the resulting events channel in a
 * MetrikaPipeClient.
 */
using System;
using System.Net;
using Kontur.Metrika.Api.ClusterClientExtensions;
using Kontur.Metrika.Api.Producer.ApiClient;
using Vostok.Logging.Abstractions;

namespace Kontur.Metrika.Api.Producer
{
    public class MetrikaPipeClientBuilder
    {
        private const string ServiceName = "Metrika.Pipe.Api";

        private readonly ILog log;
        /// <summary>
        /// Used by Build when WithTimeout was never called.
        /// </summary>
        private readonly TimeSpan defaultRequestTimeout = TimeSpan.FromSeconds(45);

        private ClusterClientBuilder clusterClientBuilder;
        private MetrikaPipeClientSettings settings;

        private TimeSpan? timeout;
        private IWebProxy webProxy;

        internal MetrikaPipeClientBuilder(ILog log)
        {
            this.log = log;
            clusterClientBuilder = ClusterClientBuilder.Start(log)
                .UseSingular(ServiceName)
                .UseKonturTracer();
        }

        public MetrikaPipeClientBuilder WithProxy(IWebProxy proxy)
        {
            webProxy = proxy;
            return this;
        }
        
        public MetrikaPipeClientBuilder WithEndpoint(Uri endpoint)
        {
            // Starts a new cluster client builder, discarding the singular setup made in the
            // constructor; a second call replaces the earlier endpoint.
            clusterClientBuilder =  ClusterClientBuilder.Start(log)
                .UseEndpoint(endpoint)
                .UseNoSpanTracer();
            return this;
        }

        public MetrikaPipeClientBuilder WithTimeout(TimeSpan requestTimeout)
        {
            timeout = requestTimeout;
            return this;
        }

        public MetrikaPipeClientBuilder WithSettings(MetrikaPipeClientSettings clientSettings)
        {
            settings = clientSettings;
            return this;
        }

        public IMetrikaPipeClient Build()
        {
            // The proxy is applied here rather than in WithProxy, so WithProxy and WithEndpoint
            // may be called in either order.
            clusterClientBuilder = webProxy is null
                ? clusterClientBuilder.UseUniversalTransport()
                : clusterClientBuilder.UseUniversalTransport(webProxy);


            var requestClient = new EventsPipeApiClient(clusterClientBuilder
                    .UseSequentialStrategy()
                    .UseDefaultTimeout(timeout ?? defaultRequestTimeout)
                    .Build(),
                log, settings?.LowLevelClientSettings);
            
            // Without settings or without an IsEnabled check, the client is always enabled.
            return new MetrikaPipeClient(requestClient.EventsChannel, settings?.IsEnabled ?? (() => true),log);
        }
    }
}
