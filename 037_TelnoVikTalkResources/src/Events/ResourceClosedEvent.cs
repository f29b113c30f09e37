/*
 * Event carrying a resource's shared fields plus an optional room name.
 */
namespace TelnoVik.Talk.Resources.Events
{
    public class ResourceClosedEvent : ResourceEvent
    {
        public string? RoomName { get; init; }
    }
}
