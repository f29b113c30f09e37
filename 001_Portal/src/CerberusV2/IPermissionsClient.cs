/*
 * Declares permission reads for a single role or principal, batch reads for many roles or
 * principals, a write through SetPermissionsRequest, and a cumulative read for a principal.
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
    public interface IPermissionsClient
    {
        Task<OperationResult<GetPermissionsPesponse>> GetAsync(GetRolePermissionsRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// GetAsync and BatchGetAsync are each overloaded on request type, so a role or a principal
        /// request picks the matching response type.
        /// </summary>
        Task<OperationResult<GetPermissionsPesponse>> GetAsync(GetPrincipalPermissionsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<GetRolesPermissionsBatchResponse>> BatchGetAsync(GetRolesPermissionsBatchRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<GetPrincipalsPermissionsBatchResponse>> BatchGetAsync(GetPrincipalsPermissionsBatchRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> SetAsync(SetPermissionsRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// Takes the same GetPrincipalPermissionsRequest as GetAsync but returns a
        /// GetCumulativePermissionsResponse instead.
        /// </summary>
        Task<OperationResult<GetCumulativePermissionsResponse>> GetCumulativeAsync(GetPrincipalPermissionsRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
