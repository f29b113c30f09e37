/*
 * Carries one chat message as settable properties, with optional reply, removal, file and poll
 * details.
 */
using TelnoVik.Talk.Api.Entities;
using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Web.Entities.Chat;

public class TalkChatMessage
{
    public string? Id { get; set; }
    public string? Text { get; set; }
    public string? ChannelId { get; set; }
    /// <summary>
    /// Non-nullable, so an unset value defaults to DateTime.MinValue rather than null.
    /// </summary>
    public DateTime Created { get; set; }
    public TalkUserRef? CreatedBy { get; set; }
    public TalkChatReplyInfo? ReplyOn { get; set; }
    public TalkChatRemoveInfo? RemoveInfo { get; set; }

    public ChatFileAttachment[]? Files { get; set; }
    public TalkChatPollAttachment? Poll { get; set; }
}
