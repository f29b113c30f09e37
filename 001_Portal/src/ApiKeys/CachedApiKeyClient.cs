/*
 * Wraps an API key client with two failover caches, one for key resolution and one for client
 * resolution. Each cache is filled by a value factory that calls the wrapped client. The
 * Guid-based and ResolveKeyRequest overloads convert their input to a ResolveKeyRequestV2, so they
 * go through the same key cache as direct V2 calls. They then map the cached result back to their
 * own shape. Disposing releases both caches.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.ApiKeys;
using Portal.ClientEx.Common.Caching;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Vostok.Logging.Abstractions;

namespace Portal.ApiKeys
{
    public class CachedApiKeyClient : IApiKeyClient, IDisposable
    {
        private readonly FailoverCache<ResolveKeyRequestV2, OperationResult<ResolvedApiKey>> resolveKeyCache;
        private readonly FailoverCache<ResolveClientRequest, OperationResult<ClientInfo>> resolveClientCache;
        private bool disposed; 
        
        /// <summary>
        /// A null client throws ArgumentNullException before any cache is built. Null expiration
        /// and alive timeouts fall back to 10 and 60 minutes. Both caches get identical settings,
        /// with 10000 and 0.2 passed as the further FailoverCacheSettings arguments.
        /// </summary>
        public CachedApiKeyClient(IApiKeyClient client, TimeSpan? expireTimeout = null, TimeSpan? aliveTimeout = null)
        {
            client = client ?? throw new ArgumentNullException(nameof(client));

            var expirationTimeout = expireTimeout ?? DefaultExpirationTimeout;
            var alivingTimeout = aliveTimeout ?? DefaultAliveTimeout;

            resolveKeyCache = new FailoverCache<ResolveKeyRequestV2, OperationResult<ResolvedApiKey>>(
                new FailoverCacheSettings(expirationTimeout, alivingTimeout, 10000, null, 0.2), 
                new ApiKeyCacheValueFactory(client), new ApiKeyRequestEqualityComparer(), null);
            
            resolveClientCache = new FailoverCache<ResolveClientRequest, OperationResult<ClientInfo>>(
                new FailoverCacheSettings(expirationTimeout, alivingTimeout, 10000, null, 0.2), 
                new ClientCacheValueFactory(client), new ResolveClientRequestEqualityComparer(), null);
        }

        /// <summary>
        /// Builds the wrapped client as a MasterApiKeyClient whose cluster client is located by the
        /// resolver's topology name. No alive timeout is taken here, so it stays at the 60-minute
        /// default.
        /// </summary>
        public CachedApiKeyClient(ClientSettings settings, TimeSpan? expireTimeout = null)
            : this(new MasterApiKeyClient(
                   settings, 
                   new TopologyNameClusterClientFactory(
                       ServiceType.ApiKeyResolver, 
                       settings.VostokLog)), 
                expireTimeout)
        {
        }

        /// <summary>
        /// Resolves through the key cache and projects the resolved key down to its client name via
        /// AsResult.
        /// </summary>
        public async Task<OperationResult<string>> ResolveAsync(Guid apiKey, TimeSpan? timeout = null)
        {
            var result = await ResolveApiKeyAsync(new ResolveKeyRequest(apiKey), timeout)
                                .ConfigureAwait(false);

            return result.AsResult(r => r.ClientName);
        }

        public async Task<OperationResult<ApiKeyInfo>> ResolveApiKeyAsync(Guid apiKey, TimeSpan? timeout = null)
        {
            var result = await ResolveApiKeyAsync(new ResolveKeyRequest(apiKey))
                                .ConfigureAwait(false);

            // The client name becomes ServiceName and the claims are copied into ApiKeyInfo.
            return result.AsResult(r => new ApiKeyInfo()
            {
                ServiceName = r.ClientName, 
                Claims = r.Claims,
            });
        }

        /// <summary>
        /// The Guid key is turned into its string form for the V2 request. The resulting DTO takes
        /// ApiKey from the caller's request rather than from the cached value.
        /// </summary>
        public async Task<OperationResult<ResolvedApiKeyDto>> ResolveApiKeyAsync(ResolveKeyRequest request, TimeSpan? timeout = null)
        {
            var result = await resolveKeyCache.GetAsync(new ResolveKeyRequestV2
                {
                    ApiKey = request.ApiKey.ToString(),
                    Claims = request.Claims,
                    Attributes = request.Attributes,
                })
                .ConfigureAwait(false);
            return result.AsResult(
                r => new ResolvedApiKeyDto
                {
                    ApiKey = request.ApiKey,
                    Status = r.Status,
                    ClientId = r.ClientId,
                    ClientName = r.ClientName,
                    Claims = r.Claims,
                    Attributes = r.Attributes
                });
        }

        public Task<OperationResult<ResolvedApiKey>> ResolveApiKeyAsync(
            ResolveKeyRequestV2 request,
            TimeSpan? timeout = null)
        {
            return resolveKeyCache.GetAsync(request);
        }
        
        public Task<OperationResult<ClientInfo>> ResolveClientAsync(
            ResolveClientRequest request,
            TimeSpan? timeout = null)
        {
            return resolveClientCache.GetAsync(request);
        }

        /// <summary>
        /// The disposed flag makes every Dispose call after the first do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                resolveKeyCache?.Dispose();
                resolveClientCache?.Dispose();
                disposed = true;
            }
        }

        private static readonly TimeSpan DefaultExpirationTimeout = TimeSpan.FromMinutes(10);
        private static readonly TimeSpan DefaultAliveTimeout = TimeSpan.FromMinutes(60);
    }
}
