// The principals client of Cerberus v1.6, which UsersClient and ManagementClient build but the first
// commit does not hold; written from UsersClient's call and PrincipalsRequestsFactory.
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.Common.Cerberus;
using Portal.DataModel.Cerberus;
using Vostok.Logging.Abstractions;

namespace Portal.Cerberus
{
    /// <summary>
    /// Exposes one principal search whose result is a SearchResponse page of PrincipalRoles wrapped
    /// in an OperationResult.
    /// </summary>
    public interface IPrincipalsClient
    {
        Task<OperationResult<SearchResponse<PrincipalRoles>>> SearchPrincipals(SearchPrincipalsRequest request, TimeSpan? timeout = null,
            string sessionId = null);
    }

    /// <summary>
    /// Builds its request factory and sender once in the constructor; SearchPrincipals only
    /// combines them, so calls share no other state.
    /// </summary>
    internal class PrincipalsClient : IPrincipalsClient
    {
        /// <summary>
        /// Turns a SearchPrincipalsRequest and session id into a request; it is created with
        /// settings.AuthProvider.
        /// </summary>
        private readonly PrincipalsRequestsFactory factory;
        private readonly ILog log;
        /// <summary>
        /// Sends through clusterClientFactory with the Cerberus response handler and is given
        /// settings.DefaultTimeout at construction.
        /// </summary>
        private readonly IClusterClientRequestSender sender;

        /// <summary>
        /// Internal, so only code in this assembly can construct it; log is assigned first because
        /// the sender is built from that field.
        /// </summary>
        internal PrincipalsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new PrincipalsRequestsFactory(settings.AuthProvider);
            // UnderlyingClientSettings may be null; the null-conditional then passes null instead
            // of a cluster setup.
            sender = new ClusterClientRequestSender(clusterClientFactory, ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout, log, settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// Uses RequestStrategy.Forking2 and hands the caller's timeout (null when omitted) to the
        /// sender; sessionId goes only into the request the factory builds.
        /// </summary>
        public Task<OperationResult<SearchResponse<PrincipalRoles>>> SearchPrincipals(SearchPrincipalsRequest request, TimeSpan? timeout = null,
            string sessionId = null) =>
            sender.SendAsync<SearchResponse<PrincipalRoles>>(factory.SearchPrincipalsWithRoles(request, sessionId), RequestStrategy.Forking2, log, timeout);
    }
}
