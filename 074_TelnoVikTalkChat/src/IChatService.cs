/*
 * Storing and querying chat messages and reactions, scoped by domain and room. Messages are found
 * by database Id or by client Id. The GetMessages overloads filter by channel, set of channels,
 * date range, paging, author, status and sort field. Several writes return a bool result.
 */
using TelnoVik.Talk.Chat.Entities;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Chat;

public interface IChatService
{
    Task<ChatMessage?> FindMessageById(string domainId, string messageId);
    Task<ChatMessage?> FindMessageByClientId(string domainId, string messageClientId);
    Task<bool> AddRepliesCount(ChatMessage message, int repliesCount);
    /// <summary>
    /// poll defaults to null despite its non-nullable type, so callers may leave it out.
    /// </summary>
    Task<bool> TryAddMessage(ChatMessage message, string? fromSessionId, ChatPollAttachment poll = null!);
    Task DeleteMessage(ChatMessage message, UserRef removedBy, string? fromSessionId);
    Task DeleteUserMessages(string domainId, string roomName, string channelId, string userId, UserRef removedBy);
    /// <summary>
    /// The message is addressed here by clientId, not by database Id.
    /// </summary>
    Task<bool> ChangeMessageStatus(string domainId, string roomName, string clientId, ChatMessageStatus status);
    Task DeletePollMessage(string domainId, string roomName, string pollId, UserRef removedBy);
    Task ClearRoomMessages(string domainId, string roomName, UserRef removedBy, string sessionId, DateTime? fromDate = null, DateTime? toDate = null);
    Task<ChatMessage[]> GetThreadsMessages(string domainId, string roomName, string channelId, HashSet<string> parentIds, bool ascendingOrder = false, bool includeRemoved = false);
    /// <summary>
    /// This overload has the most filters. pageSize defaults to 0, author to null, and every other
    /// filter is nullable or has a default.
    /// </summary>
    Task<ChatMessage[]> GetMessages(string domainId, string roomName, string channelId, DateTime? fromDate = null, DateTime? toDate = null, int pageSize = 0, bool ascendingOrder = false, bool includeRemoved = false, UserInfo author = null!, HashSet<string>? messageClientIdsToGet = null, ChatMessageStatus? status = null, ChatMessageSortField? sortField = null);
    Task<ChatMessage[]> GetMessages(string domainId, string roomName, string[] channelIds, DateTime? fromDate = null, DateTime? toDate = null, bool ascendingOrder = false, bool includeRemoved = false, bool includeChildren = false);
    Task<ChatMessage[]> GetMessages(string domainId, string roomName, string channelId, bool ascendingOrder = false, bool includeRemoved = false, bool includePolls = false, bool includeChildren = false);
    /// <summary>
    /// Pages with skip and take over a required date range, with no channel parameter, so it
    /// queries the whole room.
    /// </summary>
    Task<ChatMessage[]> GetMessages(string domainId, string roomName, DateTime fromDate, DateTime toDate, int skip, int take, bool includingSessionHalls);
    Task<ChatMessage[]> GetRecordingMessages(string domainId, string roomName, string channelId, DateTime? fromDate = null, DateTime? toDate = null, int pageSize = 0, bool ascendingOrder = false);
    Task<int> GetMessagesCount(string domainId, string roomName, string channelId, DateTime? fromDate = null, DateTime? toDate = null);
    Task<ChatMessage?> GetLastMessage(string domainId, string roomName, string channelId, DateTime? fromDate = null, DateTime? toDate = null);
    /// <summary>
    /// Unlike the other overloads, it returns a read-only collection and takes a list of users.
    /// </summary>
    Task<IReadOnlyCollection<ChatMessage>> GetMessages(string domainId, string roomName, string channel, DateTime fromDate, DateTime toDate, bool includePolls, bool includeRemoved, IList<UserInfo> users);
    /// <summary>
    /// Reactions are looked up by a set of message ids within one room.
    /// </summary>
    Task<List<ChatReaction>> GetReactions(string domainId, string roomName, HashSet<string> messageIds);
    Task<List<ChatReaction>> GetUserReactions(string domainId, string roomName, UserInfo user);
    Task CalculateMessageReactions(string domainId, string roomName, string messageId);
    Task TryAddReaction(ChatReaction reaction);
}
