/*
 * Contract for reading and changing access to resources of one resource type. Access can be
 * changed by resource object or by domain and key. Each service also reads the overall access, the
 * per-user accesses, and an actor's permissions on a resource from the given permission
 * descriptions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Permissions.Abstractions.Entities;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Services
{
    public interface IResourceAccessService
    {
        /// <summary>
        /// The resource type this service handles.
        /// </summary>
        ApiResourceType ResourceType { get; }
        Task ChangeResourceAccess(Resource resource, ResourceAccess request);
        Task ChangeResourceAccess(string domainId, string resourceKey, ResourceAccess request);
        Task<ResourceAccess> GetResourceAccess(string domainId, string resourceKey);
        Task<ResourceUserAccesses> GetResourceUserAccesses(string domainId, string resourceKey);
        Task<IReadOnlyCollection<string>> GetActorResourcePermissions(string domainId, string resourceKey, Actor actor, IPermissionDescriptionsCollection actorPermissions);
    }
}
