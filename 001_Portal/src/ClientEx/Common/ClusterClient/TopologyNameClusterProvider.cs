/*
 * Serves the replica list for one topology name by delegating to a ClusterConfig cluster provider
 * built on the default ClusterConfig client. It also exposes that name for use as the target
 * service name.
 */
using System;
using System.Collections.Generic;
using Vostok.Clusterclient.Core.Topology;
using Vostok.Clusterclient.Topology.CC;
using Vostok.ClusterConfig.Client;
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Logging.Abstractions;

namespace Portal.ClientEx.Common.ClusterClient
{
    internal class TopologyNameClusterProvider : ITopologyNameClusterProvider, IClusterProvider
    {
        private readonly ClusterConfigClusterProvider defaultClusterProvider;

        public TopologyNameClusterProvider(string topologyName, ILog log)
        {
            // A null topology name or a null log is rejected with ArgumentNullException.
            TopologyName = topologyName ?? throw new ArgumentNullException(nameof(topologyName));
            defaultClusterProvider =
                new ClusterConfigClusterProvider(ClusterConfigClient.Default, topologyName,
                    log ?? throw new ArgumentNullException(nameof(log)));
        }
        
        public string TopologyName { get; }
        public IList<Uri> GetCluster()
        {
            // Each call asks the inner provider for the current replica URIs.
            return defaultClusterProvider.GetCluster();
        }
    }
}
