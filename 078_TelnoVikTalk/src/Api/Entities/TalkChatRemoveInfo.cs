namespace TelnoVik.Talk.Api.Entities;

/// <summary>
/// Who removed a chat message and when. No caller reads its fields yet.
/// </summary>
public class TalkChatRemoveInfo
{
}
