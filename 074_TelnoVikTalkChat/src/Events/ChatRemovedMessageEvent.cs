/*
 * Event announcing that a message, identified by channel and client id, was removed from a room in
 * a domain.
 */
namespace TelnoVik.Talk.Chat.Events
{
    public class ChatRemovedMessageEvent
    {
        public string ChannelId { get; set; }
        public string MessageClientId { get; set; }
        public string SessionId { get; set; }
        public string RoomName { get; set; }
        public string DomainId { get; set; }
    }
}
