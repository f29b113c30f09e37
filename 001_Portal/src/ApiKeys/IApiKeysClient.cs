/*
 * Declares key management calls for issuing, patching, revoking, searching and getting keys. Patch
 * and revoke return a bare OperationResult with no payload, and GetAsync takes either a
 * GetKeyRequest or the key as a string. Timeouts default to null.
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
    public interface IApiKeysClient
    {
        Task<OperationResult<CreatedApiKeyResponse>> IssueAsync(IssueKeyRequest request, TimeSpan? timeout = default);
        Task<OperationResult> PatchAsync(PatchKeyRequest request, TimeSpan? timeout = default);
        Task<OperationResult> RevokeAsync(RevokeKeyRequest request, TimeSpan? timeout = default);
        Task<OperationResult<SearchResponse<ApiKeyDto>>> SearchAsync(SearchKeysRequest request, TimeSpan? timeout = default);
        Task<OperationResult<ApiKeyDto>> GetAsync(GetKeyRequest request, TimeSpan? timeout = default);
        Task<OperationResult<ApiKeyDto>> GetAsync(string apiKey, TimeSpan? timeout = default);
    }
}
