/*
 * Maps content types to resource types: Record becomes Recording, and Whiteboard and Note become
 * their same-named values. Any other value maps to null, which callers must handle.
 */
using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.Resources;

namespace TelnoVik.Talk.ConferencesHistory.Extensions
{
    public static class ContentTypeExtensions
    {
        public static ResourceType? ToResourceType(this ContentType contentType)
        {
            return contentType switch
            {
                ContentType.Record => ResourceType.Recording,
                ContentType.Whiteboard => ResourceType.Whiteboard,
                ContentType.Note => ResourceType.Note,
                _ => null,
            };
        }
    }
}
