/*
 * Declares create, patch, delete, get and search calls for claims. Delete and get take the claim
 * as a plain string, and only get and search return a payload, as ClaimDto or as a SearchResponse
 * of ClaimDto.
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
    public interface IClaimsClient
    {
        Task<OperationResult> CreateAsync(CreateClaimRequest request, TimeSpan? timeout = null);
        Task<OperationResult> PatchAsync(PatchClaimRequest request, TimeSpan? timeout = null);
        Task<OperationResult> DeleteAsync(string claim, TimeSpan? timeout = null);
        Task<OperationResult<ClaimDto>> GetAsync(string claim, TimeSpan? timeout = null);
        Task<OperationResult<SearchResponse<ClaimDto>>> SearchAsync(SearchClaimsRequest request, TimeSpan? timeout = null);
    }
}
