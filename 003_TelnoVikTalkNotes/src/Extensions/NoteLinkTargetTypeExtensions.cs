/*
 * Converts a note link's target type into the matching resource type, mapping Conference and
 * Recording one-to-one.
 */
using System;

using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Resources;

namespace TelnoVik.Talk.Notes.Extensions;

public static class NoteLinkTargetTypeExtensions
{
    public static ResourceType ToResourceType(this NoteLinkTargetType linkTargetType)
    {
        // Any other value, including an undefined integer cast to the enum, throws
        // ArgumentOutOfRangeException with the value, so each added target type needs its own case
        // here.
        return linkTargetType switch
               {
                   NoteLinkTargetType.Conference => ResourceType.Conference,
                   NoteLinkTargetType.Recording  => ResourceType.Recording,
                   var _                         => throw new ArgumentOutOfRangeException(nameof(linkTargetType), linkTargetType, null)
               };
    }
}
