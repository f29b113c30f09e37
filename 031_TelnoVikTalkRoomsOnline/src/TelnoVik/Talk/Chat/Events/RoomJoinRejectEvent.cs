/*
 * Mutable holder for domain, room, user, timestamp and SIP number, with no validation or logic.
 */
using System;

namespace TelnoVik.Talk.Chat.Events;

public class RoomJoinRejectEvent
{
    public string DomainId { get; set; }
    public string RoomName { get; set; }
    public string UserId { get; set; }
    public DateTime Timestamp { get; set; }
    public string SipNumber { get; set; }
}
