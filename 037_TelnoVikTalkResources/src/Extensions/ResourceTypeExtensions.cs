/*
 * Maps the internal resource type enum to the API enum, one member at a time.
 */
using System;

using TelnoVik.Talk.UserRoles.WebService.Api;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Extensions
{
    public static class ResourceTypeExtensions
    {
        public static ApiResourceType ToApiResourceType(this ResourceType resourceType)
        {
            // Each listed member maps to its API namesake; any other value, such as a ResourceType
            // member with no case here or an undefined cast integer, throws
            // ArgumentOutOfRangeException.
            return resourceType switch
                {
                    ResourceType.Whiteboard => ApiResourceType.Whiteboard,
                    ResourceType.Note => ApiResourceType.Note,
                    ResourceType.Presentation => ApiResourceType.Presentation,
                    ResourceType.Recording => ApiResourceType.Recording,
                    ResourceType.ConferenceHistory => ApiResourceType.ConferenceHistory,
                    ResourceType.Topic => ApiResourceType.Topic,
                    ResourceType.ExternalRecording => ApiResourceType.ExternalRecording,
                    _ => throw new ArgumentOutOfRangeException(nameof(resourceType), resourceType, null),
                };
        }
    }
}
