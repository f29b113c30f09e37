/*
 * Sends API key management calls to the API key resolver service. Each method builds a request
 * through the request factory, which holds the auth provider. It then hands that request to one
 * shared sender, together with the log and the optional timeout. Every call here uses the
 * Sequential2 strategy.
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
    internal class ApiKeysClient : IApiKeysClient
    {
        private readonly ILog log;
        private readonly ApiKeysRequestFactory factory;
        private readonly ClusterClientRequestSender sender;


        /// <summary>
        /// The sender is bound to the resolver's response handler and to the settings' default
        /// timeout. The cluster setup is passed only when underlying client settings exist;
        /// otherwise null is passed.
        /// </summary>
        public ApiKeysClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ApiKeysRequestFactory(settings.AuthProvider);
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.ApiKeyResolver),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }
        
        /// <summary>
        /// The type argument sets the result's payload type. Patch and revoke use the untyped
        /// overload and get back a bare OperationResult.
        /// </summary>
        public Task<OperationResult<CreatedApiKeyResponse>> IssueAsync(IssueKeyRequest request, TimeSpan? timeout = default)
            => sender.SendAsync<CreatedApiKeyResponse>(factory.IssueRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult> PatchAsync(PatchKeyRequest request, TimeSpan? timeout = default)
            => sender.SendAsync(factory.PatchRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult> RevokeAsync(RevokeKeyRequest request, TimeSpan? timeout = default)
            => sender.SendAsync(factory.RevokeRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult<SearchResponse<ApiKeyDto>>> SearchAsync(SearchKeysRequest request, TimeSpan? timeout = default)
            => sender.SendAsync<SearchResponse<ApiKeyDto>>(factory.SearchRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult<ApiKeyDto>> GetAsync(GetKeyRequest request, TimeSpan? timeout = default)
            => sender.SendAsync<ApiKeyDto>(factory.GetRequest(request), RequestStrategy.Sequential2, log, timeout);
        
        /// <summary>
        /// Wraps the raw key string as a plain key identity and delegates to the request-based
        /// GetAsync. Both paths therefore share the same request building and strategy.
        /// </summary>
        public Task<OperationResult<ApiKeyDto>> GetAsync(string apiKey, TimeSpan? timeout = default)
        {
            var request = new GetKeyRequest { ApiKeyIdentity = KeyIdentity.Plain(apiKey) };
            return GetAsync(request, timeout);
        }
    }
}
