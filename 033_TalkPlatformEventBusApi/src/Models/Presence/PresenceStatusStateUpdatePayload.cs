/*
 * State update input describing one PresenceEvent transition together with a device ID and a room
 * name.
 */
namespace Talk.Platform.EventBus.Api.Models.Presence
{
    public class PresenceStatusStateUpdatePayload
    {
        public PresenceEvent Event { get; init; }

        public string DeviceId { get; init; }

        public string RoomName { get; init; }
    }
}
