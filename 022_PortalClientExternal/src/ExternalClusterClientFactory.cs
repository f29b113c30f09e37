/*
 * Builds cluster clients whose replicas come from the supplied provider, with a fixed baseline
 * setup: universal transport, a single-replica strategy module, URL deduplication, a 30-second
 * default timeout, as-is replica ordering and process-wide replica storage. The caller's override
 * runs last, so it can replace any of these values.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Misc;
using Vostok.Clusterclient.Core.Modules;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Clusterclient.Transport;
using Vostok.Logging.Abstractions;

namespace Portal.Client.External
{
    internal class ExternalClusterClientFactory : IClusterClientFactory
    {
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);
        private readonly IValdavoClusterProvider valdavoClusterProvider;

        public ExternalClusterClientFactory(IValdavoClusterProvider valdavoClusterProvider)
        {
            this.valdavoClusterProvider = valdavoClusterProvider;
        }

        public IClusterClient InitializeClusterClient(ILog log, ClusterClientSetup configOverride)
        {
            return new ClusterClient(log, new ClusterClientSetup(config =>
            {
                config.TargetServiceName = valdavoClusterProvider.ServiceName;
                config.ClusterProvider = valdavoClusterProvider;

                config.SetupUniversalTransport();

                // Placed before the response-transformation module, so the single-replica strategy
                // is applied earlier in the request pipeline.
                config.AddRequestModule(
                    new EnforceRequestStrategyModule(new SingleReplicaRequestStrategy()),
                    RequestModule.ResponseTransformation,
                    ModulePosition.Before
                );

                config.DeduplicateRequestUrl = true;

                config.DefaultTimeout = DefaultTimeout;

                // Replicas are tried in the order the provider lists them.
                config.ReplicaOrdering = new Vostok.Clusterclient.Core.Ordering.AsIsReplicaOrdering();

                config.ReplicaStorageScope = Vostok.Clusterclient.Core.Ordering.Storage.ReplicaStorageScope.Process;

                // Runs after every default above, so any setting it assigns wins.
                configOverride(config);
            }));
        }
    }
}
