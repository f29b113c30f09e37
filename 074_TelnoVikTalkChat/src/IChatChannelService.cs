/*
 * Operations on chat channels scoped by domain and room: creating, looking up by id, room or date,
 * closing, and updating fields.
 */
using TelnoVik.Talk.Chat.Entities;

namespace TelnoVik.Talk.Chat;

public interface IChatChannelService
{
    Task<ChatChannel> GetOrCreate(ChatChannel channel);
    /// <summary>
    /// Returns null when no such channel exists; PrivateChatRecipientsCache checks for that null.
    /// </summary>
    Task<ChatChannel?> Get(string domainId, string roomName, string channelId);
    Task<ChatChannel[]> Get(string domainId, string roomName, DateTime? existsOnDate = null);
    Task<ChatChannel[]> Get(string domainId, string[] channelIds);
    Task Close(string domainId, string roomName, DateTime conferenceStartDate, DateTime? conferenceEndDate = null);
    Task<ChatChannel> UpdateArtefacts(ChatChannel channel);
    Task UpdateActivityDate(string[] channelIds);
    Task UpdateAnonymousName(string domainId, string roomName, string anonymousId, string newAnonymousName);
}
