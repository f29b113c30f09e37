/*
 * Describes one reaction on a message: who added it, when, and whether it was removed.
 */
namespace TelnoVik.Talk.Api.Entities.Chat;

public class TalkChatReaction
{
    public string? Reaction { get; set; }
    public DateTime Created { get; set; }
    public TalkUserRef? CreatedBy { get; set; }

    public string? MessageId { get; set; }

    public bool Removed { get; set; }
}
