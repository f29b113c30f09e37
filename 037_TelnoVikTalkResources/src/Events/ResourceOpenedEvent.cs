/*
 * Opening event adding a title, an optional room name and optional user ids.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Resources.Events
{
    public class ResourceOpenedEvent : ResourceEvent
    {
        public string ResourceTitle { get; init; } = string.Empty;
        public string? RoomName { get; init; }
        public IReadOnlyCollection<string>? UserIds { get; init; }
    }
}
