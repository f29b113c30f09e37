/*
 * Contract for reading and changing user and link access on one resource type, and for listing an
 * actor's permissions on a resource.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Permissions.Abstractions.Entities;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Services
{
    public interface IResourceRolesService
    {
        /// <summary>
        /// Key by which the provider selects this implementation.
        /// </summary>
        ApiResourceType ResourceType { get; }

        Task ChangeResourceAccess(string domainId, string resourceKey, ResourceAccess request);

        Task<ResourceAccess> GetResourceAccess(string domainId, string resourceKey);

        Task<IReadOnlyCollection<string>> GetActorResourcePermissions(string domainId, string resourceKey, Actor actor, IPermissionDescriptionsCollection actorPermissions);
    }
}
