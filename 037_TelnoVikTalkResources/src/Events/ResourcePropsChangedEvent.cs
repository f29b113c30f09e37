/*
 * Property-change event adding a title, optional user ids and an optional room names array.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Resources.Events
{
    public class ResourcePropsChangedEvent : ResourceEvent
    {
        public string ResourceTitle { get; init; } = string.Empty;
        public IReadOnlyCollection<string>? UserIds { get; init; }
        public string[]? RoomNames { get; init; }
    }
}
