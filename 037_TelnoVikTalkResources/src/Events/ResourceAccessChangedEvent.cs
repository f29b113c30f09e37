/*
 * Event describing a change of resource access: whether it grants or revokes, which user ids it
 * concerns, and a users filter rule.
 */
using System.Collections.Generic;

using TelnoVik.Talk.Resources.Events.Internal;

namespace TelnoVik.Talk.Resources.Events
{
    public class ResourceAccessChangedEvent : ResourceEvent
    {
        public ResourceAccessType AccessType { get; init; }
        public IReadOnlyCollection<string> UserIds { get; init; }
        public ResourceUsersFilterRule UsersFilterRule { get; init; }
    }
}
