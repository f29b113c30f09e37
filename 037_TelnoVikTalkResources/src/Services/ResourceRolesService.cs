/*
 * Base implementation of resource access that forwards user-role operations to the user roles web
 * service. Each call is tagged with the subclass's ResourceType. Reading access combines the user
 * list from that service with link access from the subclass, so subclasses must supply both
 * ResourceType and GetResourceLinkAccess.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Permissions.Abstractions.Entities;
using TelnoVik.Talk.Resources.LinkAccess;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;
using TelnoVik.Talk.UserRoles.WebService.Client;

namespace TelnoVik.Talk.Resources.Services
{
    public abstract class ResourceRolesService : IResourceRolesService
    {
        public abstract ApiResourceType ResourceType { get; }

        protected ResourceRolesService(IUserRolesWebServiceClient userRolesWebServiceClient)
        {
            _userRolesWebServiceClient = userRolesWebServiceClient;
        }

        /// <summary>
        /// Only the request's user accesses are sent, mapped as user id to role id. A null
        /// UserAccesses list becomes a null dictionary. Duplicate UserId values make ToDictionary
        /// throw before any call is made.
        /// </summary>
        public virtual Task ChangeResourceAccess(string domainId, string resourceKey, ResourceAccess request)
        {
            return _userRolesWebServiceClient.ChangeResourceUsersAccess(domainId,
                                                                        ResourceType,
                                                                        resourceKey,
                                                                        new ApiChangeResourceAccessRequest
                                                                            {
                                                                                ResourceUserRoles = request.UserAccesses?.ToDictionary(x => x.UserId, x => x.RoleId),
                                                                            });
        }

        public async Task<ResourceAccess> GetResourceAccess(string domainId, string resourceKey)
        {
            // The two lookups run one after the other: user roles first, then the subclass's link
            // access.
            var usersAccess = await GetResourceUsersAccess(domainId, resourceKey);
            var linkAccess = await GetResourceLinkAccess(domainId, resourceKey);

            return new ResourceAccess(new ResourceUserAccesses(usersAccess), linkAccess);
        }

        public virtual async Task<IReadOnlyCollection<string>> GetActorResourcePermissions(string domainId, string resourceKey, Actor actor, IPermissionDescriptionsCollection actorPermissions)
        {
            // Non-user actors get an empty list without a service call. The actorPermissions
            // argument is not used here.
            if (actor.Type != ActorType.User)
                return [];

            var resourcePermissions = await _userRolesWebServiceClient.GetUserResourcePermissions(domainId, ResourceType, resourceKey, actor.Id);

            return resourcePermissions.Permissions.Select(x => x.Id).ToArray();
        }

        protected async Task<IReadOnlyCollection<ResourceUserAccess>> GetResourceUsersAccess(string domainId, string resourceKey)
        {
            var apiResourceUsers = await _userRolesWebServiceClient.GetResourceUsers(domainId, ResourceType, resourceKey);
            // Each API user is flattened to its user id and role id.
            return apiResourceUsers.Users.Select(x => new ResourceUserAccess(x.UserId, x.ResourceRole.RoleId)).ToArray();
        }

        /// <summary>
        /// Each subclass supplies link access; GetResourceAccess calls it after the user lookup.
        /// </summary>
        protected abstract Task<ResourceLinkAccess> GetResourceLinkAccess(string domainId, string resourceKey);

        private readonly IUserRolesWebServiceClient _userRolesWebServiceClient;
    }
}
