/*
 * Holds the author, text, client id and removal flag of a message being replied to, and gives the
 * text to display for it.
 */
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Chat.Entities;

public class ChatMessageReplyInfo(UserInfo createdBy, string text, string clientId, bool removed)
{
    public UserInfo CreatedBy { get; private set; } = createdBy;

    public string Text { get; private set; } = text;

    public string ClientId { get; private set; } = clientId;

    public bool Removed { get; set; } = removed;

    public void MarkAsRemoved()
        => Removed = true;

    /// <summary>
    /// A removed message yields a fixed placeholder whatever Text holds; null text yields an empty
    /// string.
    /// </summary>
    public string GetText()
        => Removed ? "Сообщение удалено" : Text ?? string.Empty;
}
