/*
 * Returns the access service that handles a given API resource type.
 */
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Services
{
    public interface IResourceRolesServiceProvider
    {
        IResourceRolesService GetResourceRolesService(ApiResourceType resourceType);
    }
}
