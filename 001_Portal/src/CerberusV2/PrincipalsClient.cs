/*
 * Queries Cerberus principals; every method is a read sent with Forking2 and built by
 * PrincipalsRequestsFactory from the typed request and session id. Five SearchAsync overloads
 * differ only by request type, and each maps to its own factory method and result type. For
 * example, SearchPrincipalsWithPermissionsRequest goes to SearchWithPermissions and yields a
 * SearchResponse of PrincipalInfo. CountAsync reuses the rights request but asks for counts.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;
using static Portal.ClientEx.Common.ClusterClient.IClusterClientRequestSenderExtensions;

namespace Portal.CerberusV2
{
    internal class PrincipalsClient : IPrincipalsClient
    {
        private readonly PrincipalsRequestsFactory factory;
        private readonly Vostok.Logging.Abstractions.ILog log;
        private readonly IClusterClientRequestSender sender;

        internal PrincipalsClient(Common.ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new PrincipalsRequestsFactory(settings.AuthProvider);
            // Shared by all six methods; it receives settings.DefaultTimeout once, while each
            // method forwards its own optional timeout.
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult<SearchResponse<PrincipalAssignments>>> SearchAsync(SearchPrincipalsWithAssignmentRequest request, TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync<SearchResponse<PrincipalAssignments>>(factory.SearchWithAssignment(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// The query search is the only overload whose result is a dedicated response type rather
        /// than a SearchResponse of an item type.
        /// </summary>
        public Task<OperationResult<SearchPrincipalsByQueryResponse>> SearchAsync(SearchPrincipalsByQueryRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<SearchPrincipalsByQueryResponse>(factory.SearchByQuery(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        public Task<OperationResult<SearchResponse<PrincipalInfo>>> SearchAsync(SearchPrincipalsWithPermissionsRequest request, TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync<SearchResponse<PrincipalInfo>>(factory.SearchWithPermissions(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        public Task<OperationResult<SearchResponse<PrincipalPermissions>>> SearchAsync(SearchPrincipalsWithPermittedObjectsRequest request, TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync<SearchResponse<PrincipalPermissions>>(factory.SearchWithPermittedObjects(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// Shares SearchPrincipalsWithRightsRequest with CountAsync below; this one calls
        /// SearchPrincipalsWithRights and returns PrincipalWithRights items.
        /// </summary>
        public Task<OperationResult<SearchResponse<PrincipalWithRights>>> SearchAsync(SearchPrincipalsWithRightsRequest request,
            TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<SearchResponse<PrincipalWithRights>>(factory.SearchPrincipalsWithRights(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// Takes the same request as the rights search, but factory.CountPrincipalsWithRights
        /// builds it and the items come back as PrincipalWithRightsCount. Since the request type is
        /// identical, only the method name chooses between listing and counting.
        /// </summary>
        public Task<OperationResult<SearchResponse<PrincipalWithRightsCount>>> CountAsync(SearchPrincipalsWithRightsRequest request, TimeSpan? timeout = null,
            string sessionId = null)
        {
            return sender.SendAsync<SearchResponse<PrincipalWithRightsCount>>(factory.CountPrincipalsWithRights(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }
    }
}
