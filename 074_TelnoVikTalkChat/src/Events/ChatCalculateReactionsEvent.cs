/*
 * Batch event naming messages by domain, room and id for reaction calculation; Items starts empty.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Chat.Events;

public class ChatCalculateReactionsEvent
{
    public List<ReactionCalculateItem> Items { get; set; } = [];
}

public record ReactionCalculateItem(string DomainId, string RoomName, string MessageId);
