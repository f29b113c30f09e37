/*
 * Channel summary: a message count and optionally the last message.
 */
namespace TelnoVik.Talk.Chat.Entities
{
    public record ChatChannelArtefacts(
        int MessagesCount,
        ChatMessage LastMessage = null
    );
}
