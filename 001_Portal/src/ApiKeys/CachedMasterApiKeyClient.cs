/*
 * Combines a cached API key client with a master API key client behind one master interface. Every
 * resolve call goes to the cached client. Key creation, search and the Management property go
 * straight to the master client. The ResolveApiKeyResponse shape is built from the cached
 * ResolvedApiKeyDto.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Portal.Common;
using Vostok.Logging.Abstractions;

namespace Portal.ApiKeys
{
    internal class CachedMasterApiKeyClient : IMasterApiKeyClient
    {
        private readonly CachedApiKeyClient cachedApiKeyClient;
        private readonly IMasterApiKeyClient masterApiKeyClient;

        public CachedMasterApiKeyClient(CachedApiKeyClient cachedApiKeyClient, IMasterApiKeyClient masterApiKeyClient)
        {
            this.cachedApiKeyClient = cachedApiKeyClient;
            this.masterApiKeyClient = masterApiKeyClient;
        }

        /// <summary>
        /// Management is read from the master client on every access and is not stored here.
        /// </summary>
        public IManagementClient Management => masterApiKeyClient.Management;

        /// <summary>
        /// Implemented explicitly because IApiKeyClient has a ResolveApiKeyAsync(Guid, TimeSpan?)
        /// with the same parameters but a different return type. Callers reach this version only
        /// through IMasterApiKeyClient.
        /// </summary>
        async Task<OperationResult<ResolveApiKeyResponse>> IMasterApiKeyClient.ResolveApiKeyAsync(Guid apiKey, TimeSpan? timeout)
        {
            var bestResult = await cachedApiKeyClient.ResolveApiKeyAsync(new ResolveKeyRequest(apiKey), timeout)
                .ConfigureAwait(false);

            // The DTO's client name becomes ServiceName, and its claims are copied into a new
            // array.
            return bestResult.AsResult(dto =>
                new ResolveApiKeyResponse
                {
                    ServiceName = dto.ClientName,
                    Claims = dto.Claims.ToArray()
                });
        }

        Task<OperationResult<ApiKeyInfo>> IApiKeyClient.ResolveApiKeyAsync(Guid apiKey, TimeSpan? timeout)
        {
            return this.cachedApiKeyClient.ResolveApiKeyAsync(apiKey, timeout);
        }

        public Task<OperationResult<string>> ResolveAsync(Guid apiKey, TimeSpan? timeout = null)
        {
            return this.cachedApiKeyClient.ResolveAsync(apiKey, timeout);
        }

        /// <summary>
        /// Writes are not cached; they go straight to the master client.
        /// </summary>
        public Task<OperationResult> CreateAsync(CreateApiKeyRequest request, TimeSpan? timeout = null)
        {
            return this.masterApiKeyClient.CreateAsync(request, timeout);
        }

        public Task<OperationResult<SearchApiKeyResponse>> SearchAsync(SearchApiKeyRequest searchRequest, TimeSpan? timeout = null)
        {
            return this.masterApiKeyClient.SearchAsync(searchRequest, timeout);
        }

        public Task<OperationResult<ResolvedApiKeyDto>> ResolveApiKeyAsync(ResolveKeyRequest request, TimeSpan? timeout = null)
        {
            return this.cachedApiKeyClient.ResolveApiKeyAsync(request, timeout);
        }

        public Task<OperationResult<ResolvedApiKey>> ResolveApiKeyAsync(
            ResolveKeyRequestV2 request,
            TimeSpan? timeout = null)
        {
            return this.cachedApiKeyClient.ResolveApiKeyAsync(request, timeout);
        }

        public Task<OperationResult<ClientInfo>> ResolveClientAsync(ResolveClientRequest request, TimeSpan? timeout = null)
        {
            return this.cachedApiKeyClient.ResolveClientAsync(request, timeout);
        }
    }
}
