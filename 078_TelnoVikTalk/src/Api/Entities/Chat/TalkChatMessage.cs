/*
 * Holds one chat message as returned by the API: its text, channel and parent ids, status, reply
 * count and author. It also carries reply and removal details, file and poll attachments, and
 * reaction data. Every reference property is nullable, so any part may be absent.
 */
using TelnoVik.Talk.Chat.Entities;
using TelnoVik.Talk.Web.Entities.Chat;

namespace TelnoVik.Talk.Api.Entities.Chat;

public class TalkChatMessage
{
    public string? Id { get; set; }
    public string? Text { get; set; }

    public string? ChannelId { get; set; }
    public string? ParentId { get; set; }
    public bool IsTrustedAnswer { get; set; }

    public ChatMessageStatus Status { get; set; }
    public int RepliesCount { get; set; }
    public DateTime Created { get; set; }

    public TalkUserRef? CreatedBy { get; set; }
    public TalkChatReplyInfo? ReplyOn { get; set; }

    public TalkChatRemoveInfo? RemoveInfo { get; set; }

    public ChatFileAttachment[]? Files { get; set; }

    public TalkChatPollAttachment? Poll { get; set; }

    /// <summary>
    /// Keyed by reaction string, with the number of uses as the value.
    /// </summary>
    public Dictionary<string, int>? ReactionCounts { get; set; }
    public IList<string>? UserUsedReactions { get; set; }
}
