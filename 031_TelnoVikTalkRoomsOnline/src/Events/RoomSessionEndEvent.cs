/*
 * Event data for a user's room session ending: room, session, user, domain and when it happened.
 */
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Rooms.Online.Events
{
    public class RoomSessionEndEvent
    {
        public string RoomName { get; set; }
        public string SessionId { get; set; }
        public UserInfo UserInfo { get; set; }
        public DateTime Timestamp { get; set; }
        public string DomainId { get; set; }
    }
}
