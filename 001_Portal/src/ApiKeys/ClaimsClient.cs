/*
 * Manages claims on the API key resolver service. Each method builds a request through the claims
 * request factory and sends it through one shared sender with the log and optional timeout.
 * Create, patch and delete use Sequential2, while get and search use Forking2.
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
    internal class ClaimsClient : IClaimsClient
    {
        private readonly ILog log;
        private readonly IClusterClientRequestSender sender;
        private readonly ClaimsRequestFactory factory;

        public ClaimsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new ClaimsRequestFactory(settings.AuthProvider);
            // The sender is tied to the resolver's response handler and to the settings' default
            // timeout. The underlying cluster setup is passed only if UnderlyingClientSettings is
            // set; otherwise null is passed.
            sender = new ClusterClientRequestSender(clusterClientFactory, ServiceResponseHandlerFactory.HandlerFor(ServiceType.ApiKeyResolver), settings.DefaultTimeout, log, settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult> CreateAsync(CreateClaimRequest request, TimeSpan? timeout = null) =>
            sender.SendAsync(factory.CreateRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult> PatchAsync(PatchClaimRequest request, TimeSpan? timeout = null) =>
            sender.SendAsync(factory.PatchRequest(request), RequestStrategy.Sequential2, log, timeout);

        public Task<OperationResult> DeleteAsync(string claim, TimeSpan? timeout = null) =>
            sender.SendAsync(factory.DeleteRequest(claim), RequestStrategy.Sequential2, log, timeout);

        /// <summary>
        /// For get and delete, the claim name alone identifies the claim, and the factory builds
        /// the request from it.
        /// </summary>
        public Task<OperationResult<ClaimDto>> GetAsync(string claim, TimeSpan? timeout = null) =>
            sender.SendAsync<ClaimDto>(factory.GetRequest(claim), RequestStrategy.Forking2, log, timeout);

        public Task<OperationResult<SearchResponse<ClaimDto>>> SearchAsync(SearchClaimsRequest request, TimeSpan? timeout = null) =>
            sender.SendAsync<SearchResponse<ClaimDto>>(factory.SearchRequest(request), RequestStrategy.Forking2, log, timeout);
    }
}
