/*
 * Wraps a message array; RoomName is excluded from JSON serialization.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Api.Entities.Chat;

public class TalkChatMessageList
{
    [JsonIgnore]
    public string? RoomName { get; set; }
    public TalkChatMessage[]? Messages { get; set; }
}
