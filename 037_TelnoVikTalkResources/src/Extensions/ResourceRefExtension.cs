/*
 * Builds an opening event from a resource reference, copying its domain, room, key, title and
 * extra properties and taking the type from the caller; UserIds is not set, so it stays null.
 */
using TelnoVik.Talk.Resources.Events;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Extensions
{
    public static class ResourceRefExtension
    {
        public static ResourceOpenedEvent ToResourceOpenedEvent(this ResourceRef resource, ApiResourceType resourceType)
        {
            return new ResourceOpenedEvent
                {
                    DomainId = resource.DomainId,
                    RoomName = resource.RoomName,
                    ResourceKey = resource.ResourceKey,
                    ResourceTitle = resource.ResourceTitle,
                    ResourceAdditionalProps = resource.ResourceAdditionalProps,
                    ResourceType = resourceType,
                };
        }
    }
}
