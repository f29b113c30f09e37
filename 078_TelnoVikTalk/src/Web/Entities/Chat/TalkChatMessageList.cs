/*
 * Wraps an array of chat messages, and the array itself may be null.
 */
namespace TelnoVik.Talk.Web.Entities.Chat;

public class TalkChatMessageList
{
    public TalkChatMessage[]? Messages { get; set; }
}
