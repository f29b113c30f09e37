namespace TelnoVik.Talk.Api.Entities;

/// <summary>
/// The message a chat message answers. No caller reads its fields yet.
/// </summary>
public class TalkChatReplyInfo
{
}
