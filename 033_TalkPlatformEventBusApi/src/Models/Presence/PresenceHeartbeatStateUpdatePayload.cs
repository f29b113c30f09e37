/*
 * Heartbeat state update holding users in a dictionary; each entry names its domain, user, device
 * IDs and room names, and every property must be set when the object is created.
 */
using System.Collections.Generic;

namespace Talk.Platform.EventBus.Api.Models.Presence
{
    public class PresenceHeartbeatStateUpdatePayload
    {
        public required Dictionary<string, UserHeartbeatInfo> Users { get; init; }
    }

    public class UserHeartbeatInfo
    {
        public required string DomainId { get; init; }

        public required string UserId { get; init; }

        public required string[] DeviceIds { get; init; }

        public required string[] RoomNames { get; init; }
    }
}
