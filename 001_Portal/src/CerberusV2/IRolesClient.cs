/*
 * Declares role management: get one role or a service's roles, add, patch and delete, and two
 * paged searches, by permitted objects and by prefix.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Portal.Common;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.DataModel.Cerberus;
using Portal.DataModel.CerberusV2;
using Vostok.Clusterclient.Core;
using Vostok.Logging.Abstractions;


namespace Portal.CerberusV2
{
    public interface IRolesClient
    {
        Task<OperationResult> DeleteRole(DeleteRoleRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<BaseRole>> GetRole(GetRoleRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// GetServiceRoles returns a plain IList of BaseRole, while the two searches return
        /// SearchResponse pages.
        /// </summary>
        Task<OperationResult<IList<BaseRole>>> GetServiceRoles(GetServiceRolesRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> AddRole(AddRoleRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> PatchRole(PatchRoleRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// The search results name SearchResponse by its full Portal.DataModel.CerberusV2 path, as
        /// both the Cerberus and CerberusV2 data models are imported.
        /// </summary>
        Task<OperationResult<Portal.DataModel.CerberusV2.SearchResponse<RolePermissions>>> SearchAsync(SearchRolesWithPermittedObjectsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Portal.DataModel.CerberusV2.SearchResponse<BaseRole>>> SearchByPrefixAsync(SearchRolesByPrefixRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
