/*
 * Portal client that reaches each service through the address given at construction. For each
 * service type the base class requests, it hands back a factory backed by a cluster provider built
 * from that address, the type and the log.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Vostok.Logging.Abstractions;

namespace Portal.Client.External
{
    public class ExternalPortalClient : PortalClientCore
    {
        private readonly string valdavoUri;

        public ExternalPortalClient(PortalCredentials portalCredentials, ILog log, string valdavoUri)
            : base(portalCredentials, log, null)
        {
            this.valdavoUri = valdavoUri;
        }

        public ExternalPortalClient(ClientSettings settings, string valdavoUri)
            : base(settings)
        {
            this.valdavoUri = valdavoUri;
        }

        protected override IClusterClientFactory GetFactory(ServiceType type, ILog log)
        {
            // Each call builds a new provider and factory; nothing is cached here.
            return new ExternalClusterClientFactory(new ValdavoClusterProvider(valdavoUri, type, log));
        }
    }
}
