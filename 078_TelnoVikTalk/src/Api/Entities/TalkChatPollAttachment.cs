namespace TelnoVik.Talk.Api.Entities;

/// <summary>
/// A poll attached to a chat message. No caller reads its fields yet.
/// </summary>
public class TalkChatPollAttachment
{
}
