// Sub-clients of the requisites service that RequisitesClient hands out but the first commit does
// not hold; written from RequisitesClient, UsersRequestFactory and the callers in other parts
// (users are read and searched; the other areas only need to exist).
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Vostok.Clusterclient.Core.Model;
using Portal.Common;
using Portal.Requisites.Requests;
using Portal.Requisites.Responses;
using Vostok.Logging.Abstractions;

namespace Portal.Requisites
{
    /// <summary>
    /// Reads a user by id, patches a user and searches users; each call takes an optional timeout
    /// and session id, and results come back wrapped in OperationResult or PatchResult.
    /// </summary>
    public interface IUsersClient
    {
        Task<OperationResult<User>> GetAsync(Guid userId, bool? ignoreDeletedFlag = null, bool? ignoreAliasHandling = null, TimeSpan? timeout = null,
            string sessionId = null);

        Task<PatchResult> PatchAsync(PatchUserRequest request, TimeSpan? timeout = null, string sessionId = null);

        Task<OperationResult<SearchResponse<User>>> SearchAsync(SearchRequest searchRequest, bool? ignoreDeletedFlag = null, TimeSpan? timeout = null,
            string sessionId = null);
    }

    public interface IOrganizationsClient
    {
    }

    public interface IRepresentativesClient
    {
    }

    public interface IUserGroupsClient
    {
    }

    public interface IOrganizationGroupsClient
    {
    }

    public interface IPermissionsClient
    {
    }

    public interface IEventsClient
    {
    }

    /// <summary>
    /// The constructor builds this client's own request factory and sender from the settings. Each
    /// method turns its arguments into a request through the factory, then passes it to the sender
    /// with a request strategy, the shared log and the caller's timeout.
    /// </summary>
    internal class UsersClient : IUsersClient
    {
        private readonly UsersRequestFactory factory;
        private readonly ILog log;
        /// <summary>
        /// Built for the requisites service type, so its response handler and default timeout are
        /// fixed when the client is constructed.
        /// </summary>
        private readonly IClusterClientRequestSender sender;

        /// <summary>
        /// When settings.UnderlyingClientSettings is null, the null-conditional call passes null as
        /// the cluster client setup, and the sender gets no extra setup.
        /// </summary>
        internal UsersClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            // The request factory receives the settings' auth provider, so every request built
            // here goes through that provider.
            factory = new UsersRequestFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(clusterClientFactory, ServiceResponseHandlerFactory.HandlerFor(ServiceType.Requisites),
                settings.DefaultTimeout, log, settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// Both null flags are copied into the GetUserRequest unchanged, so null stays distinct
        /// from false. Reads use RequestStrategy.Forking2, which may send to two replicas in
        /// parallel, whereas the patch uses Sequential1.
        /// </summary>
        public Task<OperationResult<User>> GetAsync(Guid userId, bool? ignoreDeletedFlag = null, bool? ignoreAliasHandling = null, TimeSpan? timeout = null,
            string sessionId = null) =>
            sender.SendAsync<User>(
                factory.GetUserRequest(new GetUserRequest {UserId = userId, IgnoreDeletedFlag = ignoreDeletedFlag, IgnoreAliasHandling = ignoreAliasHandling},
                    sessionId), RequestStrategy.Forking2, log, timeout);

        /// <summary>
        /// A patch is sent once (it is not idempotent under a version filter).
        /// </summary>
        public Task<PatchResult> PatchAsync(PatchUserRequest request, TimeSpan? timeout = null, string sessionId = null) =>
            sender.SendAsync(factory.PatchUserRequest(request, sessionId), RequestStrategy.Sequential1, PatchResultFactory.Instance,
                PatchResultMapper.Instance, log, timeout);

        /// <summary>
        /// Accepts only responses whose code is successful: CanMap checks
        /// response.Code.IsSuccessful(), and Map keeps just the numeric status, so a 204 gives a
        /// PatchResult holding 204. The body is never read.
        /// </summary>
        private class PatchResultMapper : IResponseMapper<PatchResult>
        {
            /// <summary>
            /// One shared instance is enough because the mapper holds no state.
            /// </summary>
            public static readonly PatchResultMapper Instance = new PatchResultMapper();

            public bool CanMap(Vostok.Clusterclient.Core.Model.Response response) => response.Code.IsSuccessful();

            public PatchResult Map(Vostok.Clusterclient.Core.Model.Response response) => PatchResult.CreateSuccessful((int)response.Code);
        }

        /// <summary>
        /// ignoreDeletedFlag is passed to the factory beside the search request rather than inside
        /// it; like GetAsync, the search uses Forking2.
        /// </summary>
        public Task<OperationResult<SearchResponse<User>>> SearchAsync(SearchRequest searchRequest, bool? ignoreDeletedFlag = null, TimeSpan? timeout = null,
            string sessionId = null) =>
            sender.SendAsync<SearchResponse<User>>(factory.SearchUsersRequest(searchRequest, ignoreDeletedFlag, sessionId), RequestStrategy.Forking2, log,
                timeout);
    }

    internal class OrganizationsClient : IOrganizationsClient
    {
        internal OrganizationsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
        }
    }

    internal class RepresentativesClient : IRepresentativesClient
    {
        internal RepresentativesClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
        }
    }

    internal class UserGroupsClient : IUserGroupsClient
    {
        internal UserGroupsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
        }
    }

    internal class OrganizationGroupsClient : IOrganizationGroupsClient
    {
        internal OrganizationGroupsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
        }
    }

    /// <summary>
    /// Also serves as the portal-wide permissions client, which is built from the permissions and
    /// events factories.
    /// </summary>
    internal class PermissionsClient : IPermissionsClient
    {
        internal PermissionsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory, IClusterClientFactory eventsClusterClientFactory = null)
        {
        }
    }

    internal class EventsClient : IEventsClient
    {
        internal EventsClient(ClientSettings settings, IClusterClientFactory eventsClusterClientFactory)
        {
        }
    }
}
