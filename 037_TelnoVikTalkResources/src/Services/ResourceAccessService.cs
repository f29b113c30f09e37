/*
 * Base for per-resource-type access services that read and change user roles on resources through
 * the user roles web service. Each derived type supplies the resource type that tags every client
 * call, and its own way to read link access. Reading combines user roles from the web service with
 * link access into one result. Changing sends only the user-to-role map, so link access in the
 * request is not passed on here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Permissions.Abstractions.Entities;
using TelnoVik.Talk.Resources.LinkAccess;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;
using TelnoVik.Talk.UserRoles.WebService.Client;

namespace TelnoVik.Talk.Resources.Services
{
    [PublicAPI]
    public abstract class ResourceAccessService : IResourceAccessService
    {
        protected ResourceAccessService(IUserRolesWebServiceClient userRolesWebServiceClient)
        {
            _userRolesWebServiceClient = userRolesWebServiceClient;
        }

        public abstract ApiResourceType ResourceType { get; }

        public virtual async Task ChangeResourceAccess(
            Resource resource,
            ResourceAccess request)
        {
            // Takes the domain and key from the resource and defers to the overload below, so
            // overriding that overload changes both entry points.
            await ChangeResourceAccess(
                resource.DomainId,
                resource.Key,
                request
            );
        }

        public virtual Task ChangeResourceAccess(
            string domainId,
            string resourceKey,
            ResourceAccess request)
        {
            return _userRolesWebServiceClient.ChangeResourceUsersAccess(
                domainId,
                ResourceType,
                resourceKey,
                new ApiChangeResourceAccessRequest
                {
                    ResourceUserRoles = request.UserAccesses?.ToDictionary(x => x.UserId, x => x.RoleId)
                }
            );
        }

        public async Task<ResourceAccess> GetResourceAccess(string domainId, string resourceKey)
        {
            // The two reads run one after the other. Link access may come back null, leaving
            // LinkAccess null in the result.
            var userAccesses = await GetResourceUserAccesses(domainId, resourceKey);
            var linkAccess = await GetResourceLinkAccess(domainId, resourceKey);

            return new ResourceAccess(userAccesses, linkAccess);
        }

        public async Task<ResourceUserAccesses> GetResourceUserAccesses(string domainId, string resourceKey)
        {
            var response = await _userRolesWebServiceClient.GetResourceUsers(domainId, ResourceType, resourceKey);
            // Each returned user maps to the role id of its resource role. Repeated user ids keep
            // their first role.
            return new ResourceUserAccesses(response.Users.Select(x => new ResourceUserAccess(x.UserId, x.ResourceRole.RoleId)));
        }

        public virtual async Task<IReadOnlyCollection<string>> GetActorResourcePermissions(string domainId, string resourceKey, Actor actor, IPermissionDescriptionsCollection actorPermissions)
        {
            // Only user actors get permissions from the web service. Any other actor type gets an
            // empty list without a call.
            if (actor.Type != ActorType.User)
                return [];
            var response = await _userRolesWebServiceClient.GetUserResourcePermissions(domainId, ResourceType, resourceKey, actor.Id);
            var ids = response.Permissions.Select(x => x.Id).ToArray();
            return ids;
        }

        protected abstract Task<ResourceLinkAccess?> GetResourceLinkAccess(string domainId, string resourceKey);

        private readonly IUserRolesWebServiceClient _userRolesWebServiceClient;
    }
}
