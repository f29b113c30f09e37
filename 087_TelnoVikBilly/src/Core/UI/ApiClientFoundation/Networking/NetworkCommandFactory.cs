/*
 * Creates request builders that share one cluster client, plus the auth token, client version, log
 * and user info provider fixed at construction. The three constructors differ in how the cluster
 * client is obtained: a single fixed URL, service discovery by zone and service name, or a client
 * passed in ready-made. Each Create method returns a fresh ApiRequestBuilder for one HTTP method,
 * path and accept value.
 */
using System;
using System.Net.Http;

using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Topology;
using Vostok.Clusterclient.Singular;
using Vostok.Clusterclient.Transport;
using Vostok.Logging.Abstractions;
using Vostok.Logging.Tracing;
using Vostok.Telemetry.Kontur;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    public class NetworkCommandFactory : INetworkCommandFactory
    {
        public NetworkCommandFactory(string baseUri, Guid authToken, string? clientVersion = "unknown", ILog? log = null,
            bool                   enableDebugLog = false, IUserInfoProvider? userInfoProvider = null)
        {
            this.authToken = authToken;
            this.clientVersion = clientVersion;
            this.enableDebugLog = enableDebugLog;
            this.userInfoProvider = userInfoProvider;

            // The log gets its context and tracing properties before the cluster client is built,
            // so the client logs under that context too.
            this.log = ConfigureLog(log);
            this.clusterClient = new ClusterClient(this.log, c => SetupWithStaticUrl(c, baseUri));
        }

        public NetworkCommandFactory(string serviceName, string zone, Guid authToken, string? clientVersion = "unknown", ILog? log = null,
            bool                   enableDebugLog = false, IUserInfoProvider? userInfoProvider = null)
        {
            this.authToken = authToken;
            this.enableDebugLog = enableDebugLog;
            this.userInfoProvider = userInfoProvider;
            this.clientVersion = clientVersion;

            // Here the context is the service name plus " Client", whereas the other constructors
            // use "Billing Client".
            this.log = ConfigureLog(log, serviceName + " Client");
            this.clusterClient = new ClusterClient(this.log, c => SetupWithSingular(c, zone, serviceName));
        }

        public NetworkCommandFactory(Guid authToken, IClusterClient clusterClient, string? clientVersion = "unknown", ILog? log = null,
            bool                   enableDebugLog = false, IUserInfoProvider? userInfoProvider = null)
        {
            this.authToken = authToken;
            this.enableDebugLog = enableDebugLog;
            this.userInfoProvider = userInfoProvider;
            this.clientVersion = clientVersion;

            this.log = ConfigureLog(log);
            // The passed client is used as is; none of the transport or tracing setup below is
            // applied to it.
            this.clusterClient = clusterClient;
        }

        /// <summary>
        /// Each call returns a new builder, so parameters added to one do not reach another, while
        /// the cluster client underneath is shared.
        /// </summary>
        public IRequestBuilder CreateGet(string path, string accept)
        {
            return
                new ApiRequestBuilder(HttpMethod.Get, path, authToken, accept, clusterClient, clientVersion, log, enableDebugLog, userInfoProvider);
        }

        public IRequestBuilder CreatePost(string path, string accept)
        {
            return
                new ApiRequestBuilder(HttpMethod.Post, path, authToken, accept, clusterClient, clientVersion, log, enableDebugLog, userInfoProvider);
        }

        public IRequestBuilder CreatePut(string path, string accept)
        {
            return
                new ApiRequestBuilder(HttpMethod.Put, path, authToken, accept, clusterClient, clientVersion, log, enableDebugLog, userInfoProvider);
        }

        public IRequestBuilder CreatePatch(string path, string accept)
        {
            return
                new ApiRequestBuilder(HttpMethod.Patch, path, authToken, accept, clusterClient, clientVersion, log, enableDebugLog, userInfoProvider);
        }

        public IRequestBuilder CreateDelete(string path, string accept)
        {
            return
                new ApiRequestBuilder(HttpMethod.Delete, path, authToken, accept, clusterClient, clientVersion, log, enableDebugLog, userInfoProvider);
        }

        private static void SetupWithStaticUrl(IClusterClientConfiguration configuration, string baseUri)
        {
            // The cluster is one fixed replica at baseUri, with no replica discovery; a malformed
            // baseUri makes the Uri constructor throw.
            configuration.ClusterProvider = new FixedClusterProvider(new[] {new Uri(baseUri)});
            configuration.SetupUniversalTransport();
            configuration.SetupDistributedKonturTracing();
        }

        private static void SetupWithSingular(IClusterClientConfiguration configuration, string zone, string serviceName)
        {
            // Replicas are resolved through Singular for the given zone and service name instead
            // of a fixed address.
            configuration.SetupSingular(
                new SingularClientSettings(
                    zone,
                    serviceName));
            configuration.SetupUniversalTransport();
            configuration.SetupDistributedKonturTracing();
        }

        /// <summary>
        /// A null log falls back to LogProvider.Get(), and a null context to "Billing Client".
        /// </summary>
        private static ILog ConfigureLog(ILog? log, string? context = null)
            => (log ?? LogProvider.Get()).ForContext(context ?? "Billing Client").WithTracingProperties(KonturTracerProvider.Get());

        private readonly Guid                authToken;
        private readonly IClusterClient      clusterClient;
        private readonly string?             clientVersion;
        private readonly ILog?               log;
        private readonly bool                enableDebugLog;
        private readonly IUserInfoProvider?  userInfoProvider;
    }
}
