/*
 * Declares key resolution calls: ResolveApiKeyAsync is overloaded on a Guid, a ResolveKeyRequest
 * and a ResolveKeyRequestV2, each overload with its own result type, and ResolveClientAsync
 * returns ClientInfo. IMasterApiKeyClient extends this interface.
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
    public interface IApiKeyClient
    {
        Task<OperationResult<string>> ResolveAsync(Guid apiKey, TimeSpan? timeout = null);
        Task<OperationResult<ApiKeyInfo>> ResolveApiKeyAsync(Guid apiKey, TimeSpan? timeout = null);
        Task<OperationResult<ResolvedApiKeyDto>> ResolveApiKeyAsync(ResolveKeyRequest request, TimeSpan? timeout = null);
        Task<OperationResult<ResolvedApiKey>> ResolveApiKeyAsync( ResolveKeyRequestV2 request, TimeSpan? timeout = null);
        Task<OperationResult<ClientInfo>> ResolveClientAsync( ResolveClientRequest request, TimeSpan? timeout = null);
    }
}
