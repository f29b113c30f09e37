/*
 * Sends DLP events for chat messages; the session and IP are optional.
 */
using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Chat.Dlp;

public interface IDlpChatEventsSender
{
    Task SendMessageEvent(ChatMessage message, string? sessionId, string? ipAddress);
}
