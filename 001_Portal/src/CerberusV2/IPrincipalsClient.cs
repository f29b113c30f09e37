/*
 * Declares principal searches overloaded on request type, each returning its own row type:
 * assignments, a by-query response, permissions info, permitted objects or rights, plus a count
 * over the rights search.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;
using static Portal.ClientEx.Common.ClusterClient.IClusterClientRequestSenderExtensions;


namespace Portal.CerberusV2
{
    public interface IPrincipalsClient
    {
        Task<OperationResult<SearchResponse<PrincipalAssignments>>> SearchAsync(SearchPrincipalsWithAssignmentRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// The by-query search is the only one whose result is not a SearchResponse page.
        /// </summary>
        Task<OperationResult<SearchPrincipalsByQueryResponse>> SearchAsync(SearchPrincipalsByQueryRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<SearchResponse<PrincipalInfo>>> SearchAsync(SearchPrincipalsWithPermissionsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<SearchResponse<PrincipalPermissions>>> SearchAsync(SearchPrincipalsWithPermittedObjectsRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// SearchAsync and CountAsync take the same SearchPrincipalsWithRightsRequest; only the
        /// method called decides between PrincipalWithRights rows and PrincipalWithRightsCount
        /// rows.
        /// </summary>
        Task<OperationResult<SearchResponse<PrincipalWithRights>>> SearchAsync(SearchPrincipalsWithRightsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<SearchResponse<PrincipalWithRightsCount>>> CountAsync(SearchPrincipalsWithRightsRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
