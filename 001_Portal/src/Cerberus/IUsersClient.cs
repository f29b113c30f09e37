/*
 * Declares per-user operations: listing ServiceModel entries for a user, adding or removing a
 * role, and a paged search of users within a service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.Common.Cerberus;
using Portal.CerberusV2;
using Portal.DataModel.Cerberus;
using Principal = Portal.DataModel.Cerberus.Principal;


namespace Portal.Cerberus
{
    public interface IUsersClient
    {
        Task<OperationResult<IList<ServiceModel>>> GetUserServices(GetUserServicesRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> AddRoleToUser(AddRoleToUserRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteRoleFromUser(DeleteRoleFromUserRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// The search returns a SearchResponse page of UserModel rows rather than a plain list like
        /// GetUserServices.
        /// </summary>
        Task<OperationResult<SearchResponse<UserModel>>> SearchUsersInService( SearchUsersInServiceRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
