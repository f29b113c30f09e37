/*
 * Produces cache values for client resolution by calling the wrapped client. The result is marked
 * cacheable when it succeeded or when the service reported ServiceResourceRequestError.
 */
using System.Threading.Tasks;
using Portal.ClientEx.Common.Caching;
using Portal.Common;

namespace Portal.ApiKeys
{
    internal class ClientCacheValueFactory : ICacheValueFactory<ResolveClientRequest, OperationResult<ClientInfo>>
    {
        private readonly IApiKeyClient apiKeyClient;

        public ClientCacheValueFactory(IApiKeyClient apiKeyClient)
        {
            this.apiKeyClient = apiKeyClient;
        }

        public async Task<CacheFactoryResult<OperationResult<ClientInfo>>> CreateAsync(ResolveClientRequest request)
        {
            var result = await apiKeyClient.ResolveClientAsync(request).ConfigureAwait(false);

            // Any other failure is still returned to the cache, just with the cacheable flag
            // false.
            var cacheable = result.IsSuccessful() ||
                            result.ServiceErrorStatus == ErrorStatus.ServiceResourceRequestError;

            return new CacheFactoryResult<OperationResult<ClientInfo>>(cacheable, result);
        }
    }
}
