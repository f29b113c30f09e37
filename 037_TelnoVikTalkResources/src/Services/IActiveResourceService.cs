/*
 * Reports which resources are active in a room and which rooms have a given resource active. It
 * also turns a resource reference into an opened event.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Resources.Events;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Services;

public interface IActiveResourceService
{
    /// <summary>
    /// domainId and userInfo may be null; the results are streamed asynchronously rather than
    /// returned as one collection.
    /// </summary>
    IAsyncEnumerable<ResourceRef> GetActiveResources(string? domainId, string roomName, UserInfo? userInfo);
    Task<string[]> GetRoomsWithActiveResource(string domainId, string resourceKey, ApiResourceType resourceType);
    /// <summary>
    /// Returns null when no event is produced for the reference.
    /// </summary>
    Task<ResourceOpenedEvent?> ConvertToEvent(ResourceRef resource);
}
