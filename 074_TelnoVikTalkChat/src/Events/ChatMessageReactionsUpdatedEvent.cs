/*
 * Event carrying per-reaction counts for one message, found by channel and client id.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Chat.Events
{
    public class ChatMessageReactionsUpdatedEvent
    {
        public string ChannelId { get; set; }
        public string MessageClientId { get; set; }
        public string RoomName { get; set; }
        public string DomainId { get; set; }
        /// <summary>
        /// Starts empty, so readers need no null check.
        /// </summary>
        public Dictionary<string, int> ReactionCounts { get; set; } = new Dictionary<string, int>();
    }
}
