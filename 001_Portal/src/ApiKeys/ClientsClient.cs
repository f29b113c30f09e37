/*
 * Manages clients on the API key resolver service. Each method turns its request into a service
 * request through ClientsRequestFactory and sends it through one shared
 * ClusterClientRequestSender, passing the log and an optional timeout. Calls that change a client
 * use Sequential2. Fetching a single client and the searches use Forking2.
 */
using System;
using System.Threading.Tasks;
using Portal.ApiKeys.Responses;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Vostok.Logging.Abstractions;

namespace Portal.ApiKeys
{
    internal class ClientsClient : IClientsClient
    {
        private readonly ILog log;
        private readonly ClientsRequestFactory factory;
        private readonly ClusterClientRequestSender sender;

        /// <summary>
        /// The factory gets the settings' auth provider. The sender is tied to the resolver's
        /// response handler and default timeout, and the underlying cluster setup is passed only
        /// when UnderlyingClientSettings is set.
        /// </summary>
        public ClientsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ClientsRequestFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(clusterClientFactory, ServiceResponseHandlerFactory.HandlerFor(ServiceType.ApiKeyResolver), settings.DefaultTimeout, log, settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }
        
        /// <summary>
        /// Among the calls that change a client, only creation returns a typed payload. Patches,
        /// archive, restore and delete return a bare OperationResult.
        /// </summary>
        public Task<OperationResult<CreatedClientResponse>> CreateAsync(CreateClientRequest request, TimeSpan? timeout = default)
            => sender.SendAsync<CreatedClientResponse>(factory.CreateRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult> PatchClientAsync(PatchClientRequest request, TimeSpan? timeout = default) 
            => sender.SendAsync(factory.PatchRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult> PatchClaimsAsync(PatchClientClaimsRequest request, TimeSpan? timeout = default) 
            => sender.SendAsync(factory.PatchClaimsRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult> PatchAttributesAsync(PatchClientAttributesRequest request, TimeSpan? timeout = default) 
            => sender.SendAsync(factory.PatchAttributesRequest(request), RequestStrategy.Sequential2, log, timeout);

        /// <summary>
        /// These two name Vostok's Strategy.Sequential2 directly instead of going through
        /// RequestStrategy as the other methods do.
        /// </summary>
        public Task<OperationResult> PatchOidcSettingsAsync(PatchClientOidcSettingsRequest request, TimeSpan? timeout = default) 
            => sender.SendAsync(factory.PatchOidcSettingsRequest(request), Vostok.Clusterclient.Core.Strategies.Strategy.Sequential2, log, timeout);

        public Task<OperationResult> PatchOidcScopesAsync(PatchClientOidcScopesRequest request, TimeSpan? timeout = default) 
            => sender.SendAsync(factory.PatchOidcScopesRequest(request), Vostok.Clusterclient.Core.Strategies.Strategy.Sequential2, log, timeout);

        /// <summary>
        /// Archive, restore and delete each take their own request type and map to separate factory
        /// methods, so they are distinct service calls.
        /// </summary>
        public Task<OperationResult> ArchiveAsync(ArchiveClientRequest request, TimeSpan? timeout = default) 
            => sender.SendAsync(factory.ArchiveRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult> RestoreAsync(RestoreClientRequest request, TimeSpan? timeout = default)
            => sender.SendAsync(factory.RestoreRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult<ClientDto>> GetAsync(Guid clientId, TimeSpan? timeout = default)
            => sender.SendAsync<ClientDto>(factory.GetRequest(clientId), RequestStrategy.Forking2, log, timeout);

        public Task<OperationResult> DeleteAsync(DeleteClientRequest request, TimeSpan? timeout = default)
            => sender.SendAsync(factory.DeleteRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult<SearchResponse<ClientDto>>> SearchAsync(SearchClientsRequest request, TimeSpan? timeout = default)
            => sender.SendAsync<SearchResponse<ClientDto>>(factory.SearchRequest(request), RequestStrategy.Forking2, log, timeout);

        /// <summary>
        /// Searches clients by API key. It uses the same response type and Forking2 strategy as the
        /// plain search; only the factory request differs.
        /// </summary>
        public Task<OperationResult<SearchResponse<ClientDto>>> SearchAsync(SearchClientsByApiKeyRequest request, TimeSpan? timeout = null)
            => sender.SendAsync<SearchResponse<ClientDto>>(factory.SearchRequest(request), RequestStrategy.Forking2, log, timeout);
    }
}
