/*
 * Records one user's reaction to a message, linked by the message's client id rather than its Id,
 * with a removal flag.
 */
using System;

using Backyard.Data;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Chat.Entities;

public class ChatReaction : IHasPrimaryKey<string>
{
    public string Id { get; set; }
    public string Reaction { get; set; }
    public DateTime Created { get; set; }
    public UserInfo CreatedBy { get; set; }
    public string RoomName { get; set; }
    public string DomainId { get; set; }
    public string MessageClientId { get; set; }
    public bool Removed { get; set; }
}
