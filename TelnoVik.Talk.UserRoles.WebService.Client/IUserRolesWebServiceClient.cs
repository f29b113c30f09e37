using TelnoVik.Talk.UserRoles.WebService.Api;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.UserRoles.WebService.Client;

/// <summary>
/// Calls of the user-roles web service about the roles users hold in a domain and on resources.
/// </summary>
public interface IUserRolesWebServiceClient
{
    Task<ApiUserRoleRefs> GetUserRoles(string domainId, string userId);
    Task ChangeUserRoles(string domainId, string userId, ApiChangeUserRolesRequest request);
    Task ChangeResourceUsersAccess(string domainId, ApiResourceType resourceType, string resourceId, ApiChangeResourceAccessRequest request);
    Task<ApiResourceUsers> GetResourceUsers(string domainId, ApiResourceType resourceType, string resourceId);
    Task<ApiUserResourcePermissions> GetUserResourcePermissions(string domainId, ApiResourceType resourceType, string resourceId, string userId);
}
