/*
 * Declares scope calls, each taking a request object. Get returns one ScopeDto, while
 * GetBatchAsync and SearchAsync both return a SearchResponse of ScopeDto, the latter selecting
 * scopes by a list of names.
 */
using System;
using System.Threading.Tasks;
using Portal.ApiKeys.Responses;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Vostok.Clusterclient.Core.Strategies;


namespace Portal.ApiKeys
{
    public interface IScopesClient
    {
        Task<OperationResult> CreateAsync(CreateScopeRequest request, TimeSpan? timeout = default);
        Task<OperationResult<ScopeDto>> GetAsync(GetScopeRequest request, TimeSpan? timeout = default);
        Task<OperationResult> PatchAsync(PatchScopeRequest request, TimeSpan? timeout = default);
        Task<OperationResult> DeleteAsync(DeleteScopeRequest request, TimeSpan? timeout = default);
        Task<OperationResult<SearchResponse<ScopeDto>>> GetBatchAsync(GetScopeBatchRequest request, TimeSpan? timeout = default);
        Task<OperationResult<SearchResponse<ScopeDto>>> SearchAsync(SearchScopesRequest request, TimeSpan? timeout = default);
    }
}
