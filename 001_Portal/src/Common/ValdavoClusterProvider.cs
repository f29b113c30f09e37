/*
 * Cluster provider that resolves a single URI for one service from the shared external topology
 * map, looking it up by the service type's enum name.
 */
using System;
using System.Collections.Generic;
using Vostok.Clusterclient.Core.Topology;
using Vostok.Logging.Abstractions;

namespace Portal.Common
{
    internal class ValdavoClusterProvider : IValdavoClusterProvider
    {
        private readonly string valdavoUri;
        private readonly ILog log;

        private readonly ServiceType serviceType;
        public ValdavoClusterProvider(string valdavoUri, ServiceType serviceType, ILog log)
        {
            this.valdavoUri = valdavoUri;
            this.serviceType = serviceType;
            this.log = log;
            // The enum member name is the lookup key: ServiceType.Fias gives "Fias". The map
            // ignores case, so "fias" in the configuration also matches.
            ServiceName = Enum.GetName(typeof(ServiceType), serviceType);
        }

        public string ServiceName { get; }

        public IList<Uri> GetCluster()
        {
            return new List<Uri>{ new Uri(GetNginxUri())};
        }

        private string GetNginxUri()
        {
            // Blocks on the async lookup on every GetCluster call; the factory's cache keeps most
            // calls from reaching the network.
            var uris = ExternalTopologyFactory.GetExternalTopology(valdavoUri, log).ConfigureAwait(false).GetAwaiter().GetResult();
            if (uris.TryGetValue(ServiceName, out var serviceUri)) 
                return serviceUri;
            
            throw new PortalClientException(
                $"Valdavo configuration not contain uri for service: {serviceType}. Please, send message to Mattermost in channel #portal");
        }
    }
}
