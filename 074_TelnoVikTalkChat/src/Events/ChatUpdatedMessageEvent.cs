/*
 * Event reporting a message's new status, with its id, channel, room, domain, session and time.
 */
using System;

using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Chat.Events
{
    public class ChatUpdatedMessageEvent
    {
        public string RoomName { get; set; }
        public string MessageId { get; set; }
        public string SessionId { get; set; }
        public DateTime Timestamp { get; set; }
        public string DomainId { get; set; }
        public string ChannelId { get; set; }
        public ChatMessageStatus Status { get; set; }
    }
}
