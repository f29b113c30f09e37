/*
 * Finds the other party of a private chat as a DlpUser.
 */
using TelnoVik.Talk.Dlp.Common.Models;

namespace TelnoVik.Talk.Chat.Dlp;

public interface IPrivateChatRecipientsCache
{
    Task<DlpUser?> GetPrivateChatRecipient(string domainId, string roomName, string channelId, string senderId);
}
