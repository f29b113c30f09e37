/*
 * Event to clear a room's messages in a domain between FromDate and ToDate, tagged with a session.
 */
using System;

namespace TelnoVik.Talk.Chat.Events
{
    public class ChatClearMessagesEvent
    {
        public string SessionId { get; set; }
        public string RoomName { get; set; }
        public string DomainId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
