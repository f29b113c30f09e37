/*
 * Declares client management calls: create, five separate patch calls, archive, restore, get,
 * delete and two searches. Each patch call takes its own request type holding the client's Guid
 * Id. Only create, get and the searches return a payload, and GetAsync takes the Guid directly
 * instead of a request.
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
    public interface IClientsClient
    {
        Task<OperationResult<CreatedClientResponse>> CreateAsync(CreateClientRequest request, TimeSpan? timeout = default);
        Task<OperationResult> PatchClientAsync(PatchClientRequest request, TimeSpan? timeout = default);
        Task<OperationResult> PatchClaimsAsync(PatchClientClaimsRequest request, TimeSpan? timeout = default);
        Task<OperationResult> PatchAttributesAsync(PatchClientAttributesRequest request, TimeSpan? timeout = default);
        Task<OperationResult> PatchOidcSettingsAsync(PatchClientOidcSettingsRequest request, TimeSpan? timeout = default);
        Task<OperationResult> PatchOidcScopesAsync(PatchClientOidcScopesRequest request, TimeSpan? timeout = default);
        Task<OperationResult> ArchiveAsync(ArchiveClientRequest request, TimeSpan? timeout = default);
        Task<OperationResult> RestoreAsync(RestoreClientRequest request, TimeSpan? timeout = default);
        Task<OperationResult<ClientDto>> GetAsync(Guid clientId, TimeSpan? timeout = default);
        Task<OperationResult> DeleteAsync(DeleteClientRequest request, TimeSpan? timeout = default);
        Task<OperationResult<SearchResponse<ClientDto>>> SearchAsync(SearchClientsRequest request, TimeSpan? timeout = default);
        /// <summary>
        /// A second SearchAsync overload, chosen by request type; its timeout default is written as
        /// null, which for TimeSpan? equals the default used by the other methods.
        /// </summary>
        Task<OperationResult<SearchResponse<ClientDto>>> SearchAsync(SearchClientsByApiKeyRequest request, TimeSpan? timeout = null);
    }
}
