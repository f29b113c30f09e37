/*
 * Creates cluster clients whose replicas come from a topology provider chosen by service type. It
 * applies fixed defaults for transport, replica ordering, tracing, throttling and budgeting, which
 * the caller's override may change.
 */
using System;
using Portal.Common;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Ordering.Storage;
using Vostok.Clusterclient.Core.Ordering.Weighed;
using Vostok.Clusterclient.Core.Retry;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Clusterclient.Core.Topology;
using Vostok.ClusterClient.Datacenters;
using Vostok.Clusterclient.Transport;
using Vostok.Datacenters;
using Vostok.Datacenters.Kontur;
using Vostok.Logging.Abstractions;
using Vostok.Telemetry.Kontur;

namespace Portal.ClientEx.Common.ClusterClient
{
    internal class TopologyNameClusterClientFactory : IClusterClientFactory
    {
        private readonly ITopologyNameClusterProvider topologyNameClusterProvider;

        public TopologyNameClusterClientFactory(ServiceType serviceType, ILog log)
        {
            topologyNameClusterProvider = TopologyNameClusterProviderFactory.DefaultFor(serviceType, log);
        }


        public IClusterClient InitializeClusterClient(ILog log, ClusterClientSetup configOverride)
        {
            // Read once per client; the topology name also becomes the target service name.
            var topologyName = topologyNameClusterProvider.TopologyName;
            var datacenters = KonturDatacentersProvider.Get();
            return new global::Vostok.Clusterclient.Core.ClusterClient(log,
                config =>
                {
                    config.DeduplicateRequestUrl = true;
                    config.SetupUniversalTransport();
                    config.SetupWeighedReplicaOrdering
                    (
                        builder =>
                        {
                            // Replica weights adapt to replica health with the constants shown,
                            // and replicas in inactive datacenters are avoided.
                            builder.AddAdaptiveHealthModifierWithLinearDecay(TimeSpan.FromMinutes(5), 1.5, 0.5, 0.001);
                            builder.SetupAvoidInactiveDatacentersWeightModifier(datacenters);
                        }
                    );
                    config.SetupDistributedKonturTracing();
                    // At most three replicas are tried for a single request.
                    config.MaxReplicasUsedPerRequest = 3;
                    // Explicit cast: the provider must also implement IClusterProvider, as
                    // TopologyNameClusterProvider does, or the cast throws InvalidCastException.
                    config.ClusterProvider = (IClusterProvider)topologyNameClusterProvider;
                    config.TargetServiceName = topologyName;
                    config.SetupAdaptiveThrottling(2, 30, 2.0, 0.8);
                    config.SetupReplicaBudgeting(2, 30, 1.2);

                    config.ReplicaStorageScope = ReplicaStorageScope.Global;

                    // Applied last, so anything the caller sets here replaces the defaults above.
                    configOverride(config);
                });
        }
    }
}
