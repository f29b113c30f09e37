/*
 * Event data for a room session starting. The three string fields default to empty rather than
 * null, while UserInfo and Timestamp stay unset.
 */
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Rooms.Online.Events
{
    public class RoomSessionStartedEvent
    {
        public string DomainId { get; set; } = string.Empty;
        public string RoomName { get; set; } = string.Empty;
        public string SessionId { get; set; } = string.Empty;
        public UserInfo UserInfo { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
