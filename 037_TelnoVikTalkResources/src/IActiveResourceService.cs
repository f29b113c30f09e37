/*
 * Contract for finding which resources are active: the resources active in a room for a given
 * user, the rooms where a resource is active, and the opened-event form of a resource reference.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Resources.Events;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources
{
    public interface IActiveResourceService
    {
        IAsyncEnumerable<ResourceRef> GetActiveResources(string domainId, string roomName, UserInfo userInfo);
        Task<string[]> GetRoomsWithActiveResource(string domainId, string resourceKey, ApiResourceType resourceType);
        Task<ResourceOpenedEvent> ConvertToEvent(ResourceRef resource);
    }
}
