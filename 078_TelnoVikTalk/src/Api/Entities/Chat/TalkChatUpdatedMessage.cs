/*
 * Carries a message's new status and update time, keyed by message and channel ids.
 */
using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Api.Entities.Chat;

public class TalkChatUpdatedMessage
{
    public string? Id { get; set; }
    public string? ChannelId { get; set; }
    public ChatMessageStatus Status { get; set; }
    public DateTime Updated { get; set; }
}
