/*
 * Resolves which access service handles a given resource type.
 */
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Services
{
    public interface IResourceAccessServiceProvider
    {
        IResourceAccessService GetResourceAccessService(ApiResourceType resourceType);
    }
}
