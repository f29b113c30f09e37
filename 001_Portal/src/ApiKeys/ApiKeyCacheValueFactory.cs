/*
 * Produces cache values for API key resolution. Each request goes to the wrapped client, and the
 * result is marked cacheable when it succeeded or when the service reported the key as not found
 * or revoked.
 */
using System.Threading.Tasks;
using Portal.ClientEx.Common.Caching;
using Portal.Common;

namespace Portal.ApiKeys
{
    internal class ApiKeyCacheValueFactory : ICacheValueFactory<ResolveKeyRequestV2, OperationResult<ResolvedApiKey>>
    {
        private readonly IApiKeyClient apiKeyClient;

        public ApiKeyCacheValueFactory(IApiKeyClient apiKeyClient)
        {
            this.apiKeyClient = apiKeyClient;
        }

        public async Task<CacheFactoryResult<OperationResult<ResolvedApiKey>>> CreateAsync(ResolveKeyRequestV2 request)
        {
            var result = await apiKeyClient.ResolveApiKeyAsync(request).ConfigureAwait(false);

            // Any other failure is still returned, only with the cacheable flag false.
            var cacheable = result.IsSuccessful() ||
                            result.ServiceErrorStatus == ErrorStatus.ApiKeyNotFoundOrRevoked;

            return new CacheFactoryResult<OperationResult<ResolvedApiKey>>(cacheable, result);
        }
    }
}
