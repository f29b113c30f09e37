/*
 * Persists chat messages through the message repository and publishes an event through the message
 * sender after each successful change: a new message, a removal, a status change or a room clear.
 * Removal is a soft delete. Messages are flagged removed, and the quoted copies kept in replies'
 * ReplyOn are flagged as well. Most readers go through GetMessagesQuery, which applies the shared
 * domain, room, channel, period, removal, poll, thread, author and status filters, and
 * GetChatMessagesInternal, which adds ordering. The constructor builds the reaction batching
 * processor that drives ProcessReactions, and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Backyard.Data.Extensions;
using Backyard.Messaging;

using Microsoft.Extensions.Logging;

using MongoDB.Driver;

using TelnoVik.Talk.Chat.Entities;
using TelnoVik.Talk.Chat.Events;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.Users;

namespace TelnoVik.Talk.Chat;

internal partial class ChatService : IChatService, IDisposable
{
    public ChatService(IExtendedRepository<ChatMessage> messages, IUsersService users, IMessageSender messageSender, IExtendedRepository<ChatReaction> reactions, ILogger<ChatService> logger)
    {
        _users = users;
        _messages = messages;
        _messageSender = messageSender;
        _reactions = reactions;
        // The processor gets ProcessReactions as its callback and a one-second TimeSpan. This
        // service owns it and disposes it in Dispose.
        _batchingReactionsProcessor = new DbEntitiesBatchingProcessor<ChatReaction>(ProcessReactions, TimeSpan.FromSeconds(1), true, logger);
    }

    public async Task<ChatMessage> FindMessageById(string domainId, string messageId)
    {
        // A blank id throws. An id with no match in the domain returns null.
        if (string.IsNullOrWhiteSpace(messageId))
            throw new ArgumentException("messageId");
        return await _messages.GetAll().FirstOrDefaultAsync(v => v.Id == messageId && v.DomainId == domainId);
    }

    public async Task<ChatMessage> FindMessageByClientId(string domainId, string messageClientId)
    {
        if (string.IsNullOrWhiteSpace(messageClientId))
            throw new ArgumentException("messageClientId");
        return await _messages.GetAll().FirstOrDefaultAsync(v => v.DomainId == domainId && v.ClientId == messageClientId);
    }

    public async Task<bool> AddRepliesCount(ChatMessage message, int repliesCount)
    {
        // Inc adds repliesCount to the stored value, so a negative argument lowers it. The message
        // is matched by Id only, and the result is what TryUpdateMany reports.
        return await _messages.TryUpdateMany(x => x.Id == message.Id,
                                             Builders<ChatMessage>.Update.Inc(x => x.RepliesCount, repliesCount));
    }

    public async Task<bool> TryAddMessage(ChatMessage message, string? fromSessionId, ChatPollAttachment? poll = null)
    {
        ArgumentNullException.ThrowIfNull(message, nameof(message));
        // A duplicate-key write error means a message with the same unique key is already stored.
        // The method then returns false and publishes nothing, so a repeated add yields no second
        // event.
        try
        {
            await _messages.AddAsync(message);
        }
        catch (MongoWriteException ex) when (ex.WriteError.Category == ServerErrorCategory.DuplicateKey)
        {
            return false;
        }

        User? createdByUser = null;
        // Anonymous authors have no user record to look up, so createdByUser stays null when
        // passed to FromUserInfo.
        if (!message.CreatedBy.IsAnonymous)
        {
            var messageAuthorUser = await _users.GetById(message.CreatedBy.UserId);
            createdByUser = messageAuthorUser;
        }

        ChatEventReplayInfo? replayInfo = null;
        // For a reply, the quoted author is looked up the same way, and the event carries the
        // quoted text, client id and removed flag.
        if (message.HasReply)
        {
            User? replyAuthorUser = null;
            if (!message.ReplyOn.CreatedBy.IsAnonymous)
            {
                replyAuthorUser = await _users.GetById(message.ReplyOn.CreatedBy.UserId);
            }

            replayInfo = new ChatEventReplayInfo
                {
                    CreatedBy = ChatTransferableUserInfo.FromUserInfo(message.ReplyOn.CreatedBy, replyAuthorUser),
                    Text = message.ReplyOn.GetText(),
                    ClientId = message.ReplyOn.ClientId,
                    Removed = message.ReplyOn.Removed
                };
        }

        // Published only after the insert succeeded. Timestamp is the publish time, not
        // message.Created.
        await _messageSender.PublishEventAsync(new ChatNewMessageEvent
            {
                MessageId = message.ClientId,
                DomainId = message.DomainId,
                RoomName = message.RoomName,
                SessionId = fromSessionId,
                Poll = poll,
                UserId = message.CreatedBy.UserId,
                Timestamp = DateTime.UtcNow,
                Attachment = message.Files,
                Text = message.Text,
                ChannelId = message.ChannelId,
                CreatedBy = ChatTransferableUserInfo.FromUserInfo(message.CreatedBy, createdByUser),
                ReplyBy = replayInfo,
                ParentId = message.ParentId,
                IsTrustedAnswer = message.IsTrustedAnswer,
                Status = message.Status,
                RepliesCount = message.RepliesCount
            });
        return true;
    }

    public async Task DeleteMessage(ChatMessage message, UserRef removedBy, string? fromSessionId)
    {
        // A message without an Id is rejected before anything is changed.
        if (string.IsNullOrWhiteSpace(message.Id))
            throw new ArgumentException();
        message.MarkAsRemoved(removedBy);
        await _messages.UpdateAsync(message);
        // Replies in the same domain, room and channel that quote this message keep a copy in
        // ReplyOn. Each such copy is flagged removed and saved one at a time.
        foreach (var replyToMessage in await _messages.GetAll().Where(m => m.DomainId == message.DomainId && m.RoomName == message.RoomName && m.ChannelId == message.ChannelId && m.ReplyOn != null && m.ReplyOn.ClientId == message.ClientId).ToArrayAsync())
        {
            replyToMessage.ReplyOn.MarkAsRemoved();
            await _messages.UpdateAsync(replyToMessage);
        }

        await _messageSender.PublishEventAsync(new ChatRemovedMessageEvent
            {
                MessageClientId = message.ClientId,
                DomainId = message.DomainId,
                ChannelId = message.ChannelId,
                SessionId = fromSessionId,
                RoomName = message.RoomName
            });
    }

    public async Task DeleteUserMessages(string domainId, string roomName, string channelId, string userId, UserRef removedBy)
    {
        // userId is compared with both UserKey and AnonymousId, so one call covers either kind of
        // author.
        var messages = await _messages.GetAll().Where(v => v.DomainId == domainId
                                                           && v.RoomName == roomName
                                                           && v.ChannelId == channelId
                                                           && (v.CreatedBy.UserKey == userId || v.CreatedBy.AnonymousId == userId)).ToArrayAsync();
        // With no messages the method ends here: no reply copies are touched and no events are
        // sent.
        if (messages.Length == 0)
            return;

        foreach (var message in messages)
            message.MarkAsRemoved(removedBy);

        await _messages.UpdateAll(messages);

        // Replies in this channel whose quoted author is this user get their ReplyOn copy flagged
        // removed. Unlike DeleteMessage, this matches on the quoted author rather than on the
        // quoted message's client id.
        var replayMessages = await _messages.GetAll().Where(m => m.DomainId == domainId && m.RoomName == roomName && m.ChannelId == channelId
                                                                 && (m.ReplyOn.CreatedBy.UserKey == userId || m.ReplyOn.CreatedBy.AnonymousId == userId)).ToArrayAsync();
        if (replayMessages.Length > 0)
        {
            foreach (var message in replayMessages)
                message.ReplyOn.MarkAsRemoved();
            await _messages.UpdateAll(replayMessages);
        }

        // One removal event per deleted message, with no session id.
        foreach (var message in messages)
        {
            await _messageSender.PublishEventAsync(new ChatRemovedMessageEvent
                {
                    MessageClientId = message.ClientId,
                    DomainId = message.DomainId,
                    ChannelId = message.ChannelId,
                    SessionId = null,
                    RoomName = message.RoomName
                });
        }
    }

    public async Task<bool> ChangeMessageStatus(string domainId, string roomName, string clientId, ChatMessageStatus status)
    {
        // The status is set in one atomic find-and-update by domain, room and client id.
        // ReturnDocument.After yields the updated message, or null when nothing matched.
        var message = await _messages.FindOneAndUpdate<object>(
            x => x.DomainId == domainId && x.RoomName == roomName && x.ClientId == clientId,
            [new KeyValuePair<System.Linq.Expressions.Expression<Func<ChatMessage, object>>, object>(x => x.Status, status)],
            new FindOneAndUpdateOptions<ChatMessage> {ReturnDocument = ReturnDocument.After});
        // When no message matched, the method returns false and sends no event.
        if (message == null)
            return false;

        await _messageSender.PublishEventAsync(new ChatUpdatedMessageEvent
            {
                MessageId = message.ClientId,
                DomainId = message.DomainId,
                RoomName = message.RoomName,
                SessionId = null,
                Timestamp = DateTime.UtcNow,
                ChannelId = message.ChannelId,
                Status = message.Status
            });
        return true;
    }

    public async Task DeletePollMessage(string domainId, string roomName, string pollId, UserRef removedBy)
    {
        // Only a poll message not yet removed is picked. If none exists the call does nothing;
        // otherwise it goes through DeleteMessage with no session id.
        var pollMessage = await _messages.GetAll().Where(m => m.DomainId == domainId && m.RoomName == roomName && m.PollId == pollId && m.Removed == false).FirstOrDefaultAsync();
        if (pollMessage != null)
            await DeleteMessage(pollMessage, removedBy, null);
    }

    public async Task ClearRoomMessages(string domainId, string roomName, UserRef removedBy, string? sessionId, DateTime? fromDate = null, DateTime? toDate = null)
    {
        if (string.IsNullOrEmpty(roomName))
            throw new ArgumentException();

        // RemovedDate gets one timestamp, taken here, for every message cleared by this call.
        var updates = Builders<ChatMessage>.Update
                                           .Set(x => x.Removed, true)
                                           .Set(x => x.RemovedDate, DateTime.UtcNow)
                                           .Set(x => x.RemovedBy, removedBy);

        // Missing bounds widen to the full DateTime range, so a call without dates clears the
        // whole room. The event below carries these resolved values.
        fromDate ??= DateTime.MinValue;
        toDate ??= DateTime.MaxValue;

        // The filter skips messages already removed, so their earlier RemovedDate and RemovedBy
        // are kept. It has no channel condition, so every channel of the room is cleared.
        await _messages.TryUpdateMany(
            x => x.RoomName == roomName
                 && x.Removed == false
                 && x.DomainId == domainId
                 && x.Created >= fromDate
                 && x.Created <= toDate,
            updates);

        await _messageSender.PublishEventAsync(new ChatClearMessagesEvent
            {
                RoomName = roomName,
                DomainId = domainId,
                SessionId = sessionId,
                FromDate = fromDate.Value,
                ToDate = toDate.Value
            });
    }

    public async Task<ChatMessage[]> GetThreadsMessages(string domainId, string roomName, string channelId, HashSet<string> parentIds, bool ascendingOrder = false, bool includeRemoved = false)
    {
        // Polls and thread replies are included, with no period, author or status filter and no
        // page limit. Only messages whose ParentId is in parentIds remain.
        var query = GetChatMessagesInternal(domainId, roomName, [channelId], null, null, ascendingOrder, includeRemoved, true, true, null, null, null)
            .Where(x => !string.IsNullOrEmpty(x.ParentId) && parentIds.Contains(x.ParentId));

        return await query.ToArrayAsync();
    }

    public async Task<ChatMessage[]> GetMessages(string domainId, string roomName, string channelId, DateTime? fromDate = null, DateTime? toDate = null, int pageSize = 0, bool ascendingOrder = false, bool includeRemoved = false, UserInfo? author = null, HashSet<string>? messageClientIdsToGet = null, ChatMessageStatus? status = null, ChatMessageSortField? sortField = null)
    {
        var query = GetChatMessagesInternal(domainId, roomName, [channelId], fromDate, toDate, ascendingOrder, includeRemoved, true, false, author, status, sortField);
        if (messageClientIdsToGet != null)
            query = query.Where(x => messageClientIdsToGet.Contains(x.ClientId));
        // A pageSize of zero or less falls back to DefaultPageSize: 0 gives at most 30 messages,
        // while 50 gives at most 50. The client id filter above is applied before this limit.
        query = query.Take(pageSize > 0 ? pageSize : DefaultPageSize);
        return await query.ToArrayAsync();
    }

    public async Task<ChatMessage[]> GetMessages(string domainId, string roomName, string[] channelIds, DateTime? fromDate = null, DateTime? toDate = null, bool ascendingOrder = false, bool includeRemoved = false, bool includeChildren = false)
    {
        // No page limit. Polls are always included, and thread replies only when includeChildren
        // is set.
        return await GetChatMessagesInternal(domainId, roomName, channelIds, fromDate, toDate, ascendingOrder, includeRemoved, true, includeChildren, null, null, null)
                     .ToArrayAsync();
    }

    public async Task<ChatMessage[]> GetMessages(string domainId, string roomName, string channelId, bool ascendingOrder = false, bool includeRemoved = false, bool includePolls = false, bool includeChildren = false)
    {
        return await GetChatMessagesInternal(domainId, roomName, [channelId], null, null, ascendingOrder, includeRemoved, includePolls, includeChildren, null, null, null)
                     .ToArrayAsync();
    }

    public async Task<ChatMessage[]> GetMessages(string domainId, string roomName, DateTime fromDate, DateTime toDate, int skip, int take, bool includingSessionHalls)
    {
        // Bypasses GetMessagesQuery: the period is half-open, with toDate excluded. There are no
        // channel, removed, poll or thread filters.
        var query = _messages.GetAll()
                             .Where(m => m.DomainId == domainId
                                         && m.Created >= fromDate
                                         && m.Created < toDate);
        // With includingSessionHalls, room names of the form roomName@suffix also match. For
        // "main", "main@2" is included but "main2" is not.
        query = includingSessionHalls ? query.Where(m => m.RoomName == roomName || m.RoomName.StartsWith(roomName + "@")) : query.Where(m => m.RoomName == roomName);
        // Ordering by Created and then Id fixes the order of messages with equal timestamps, so
        // consecutive skip/take pages neither repeat nor miss messages.
        return await query.OrderBy(m => m.Created).ThenBy(m => m.Id).Skip(skip).Take(take).ToArrayAsync();
    }

    public async Task<ChatMessage[]> GetRecordingMessages(string domainId, string roomName, string channelId, DateTime? fromDate = null, DateTime? toDate = null, int pageSize = 0, bool ascendingOrder = false)
    {
        // Removed messages are loaded here and then filtered by removal time below.
        var query = GetMessagesQuery(domainId, roomName, [channelId], fromDate, toDate, true, true, true, null, null);
        // Keeps messages that are not removed or were removed after toDate, which are the ones
        // still present at the end of the period.
        query = query.Where(x => !x.Removed || x.RemovedDate > toDate);
        // Always orders by creation time; there is no sort field here.
        query = ascendingOrder ? query.OrderBy(v => v.Created) : query.OrderByDescending(v => v.Created);
        query = query.Take(pageSize > 0 ? pageSize : DefaultPageSize);
        return await query.ToArrayAsync();
    }

    public async Task<int> GetMessagesCount(string domainId, string roomName, string channelId, DateTime? fromDate = null, DateTime? toDate = null)
    {
        // Removed messages are excluded, while polls and thread replies are counted.
        return await GetMessagesQuery(domainId, roomName, [channelId], fromDate, toDate, false, true, true, null, null).CountAsync();
    }

    public async Task<ChatMessage?> GetLastMessage(string domainId, string roomName, string channelId, DateTime? fromDate = null, DateTime? toDate = null)
    {
        // Same filter as GetMessagesCount. Returns the newest message by Created, or null when
        // none matches.
        return await GetMessagesQuery(domainId, roomName, [channelId], fromDate, toDate, false, true, true, null, null)
            .OrderByDescending(message => message.Created)
            .FirstOrDefaultAsync();
    }

    public async Task<IReadOnlyCollection<ChatMessage>> GetMessages(string domainId, string roomName, string channel, DateTime fromDate, DateTime toDate, bool includePolls, bool includeRemoved, IList<UserInfo> users)
    {
        // Guests are matched by AnonymousId and registered users by UserId. An empty users list
        // matches no message.
        var anonymousUserIds = users.Where(x => x.IsAnonymous).Select(x => x.AnonymousId);
        var registeredUserIds = users.Where(x => !x.IsAnonymous).Select(x => x.UserId);
        // Thread replies are left out here, and no ordering is applied.
        var result = await GetMessagesQuery(domainId, roomName, [channel], fromDate, toDate, includeRemoved, includePolls, false, null, null)
                           .Where(x => anonymousUserIds.Contains(x.CreatedBy.AnonymousId) || registeredUserIds.Contains(x.CreatedBy.UserId))
                           .ToArrayAsync();
        return result;
    }

    public void Dispose()
    {
        _batchingReactionsProcessor.Dispose();
    }

    private IQueryable<ChatMessage> GetChatMessagesInternal(string domainId, string roomName, string[] channelIds, DateTime? fromDate, DateTime? toDate, bool ascendingOrder, bool includeRemoved, bool includePolls, bool includeChildren, UserInfo? author, ChatMessageStatus? status, ChatMessageSortField? sortField)
    {
        var query = GetMessagesQuery(domainId, roomName, channelIds, fromDate, toDate, includeRemoved, includePolls, includeChildren, author, status);
        // A sort field replaces the date order, and ascendingOrder is then ignored. Likes orders
        // by the "like" counter, highest first; any other sort field leaves the query unordered.
        if (sortField != null)
        {
            if (sortField == ChatMessageSortField.Likes)
                query = query.OrderByDescending(v => v.ReactionCounts["like"]);
        }
        else
        {
            query = ascendingOrder ? query.OrderBy(v => v.Created) : query.OrderByDescending(v => v.Created);
        }

        return query;
    }

    /// <summary>
    /// Messages of the room's channels, with the period bounds inclusive; removed messages, polls,
    /// thread replies, other authors and other statuses are left out unless asked for.
    /// </summary>
    private IQueryable<ChatMessage> GetMessagesQuery(string domainId, string roomName, string[] channelIds, DateTime? fromDate, DateTime? toDate, bool includeRemoved, bool includePolls, bool includeChildren, UserInfo? author, ChatMessageStatus? status)
    {
        // channelIds may list several channels; a message matches if its channel is any of them.
        var query = _messages.GetAll().Where(m => m.DomainId == domainId && m.RoomName == roomName && channelIds.Contains(m.ChannelId));
        if (fromDate != null)
            query = query.Where(m => m.Created >= fromDate.Value);
        if (toDate != null)
            query = query.Where(m => m.Created <= toDate.Value);
        if (!includeRemoved)
            query = query.Where(m => m.Removed == false);
        if (!includePolls)
            query = query.Where(m => m.PollId == null);
        // Thread replies carry the id of the message they answer; top-level messages have none.
        if (!includeChildren)
            query = query.Where(m => string.IsNullOrEmpty(m.ParentId));
        // As in the users overload of GetMessages: guests by AnonymousId, registered authors by UserId.
        if (author != null)
            query = author.IsAnonymous
                        ? query.Where(m => m.CreatedBy.AnonymousId == author.AnonymousId)
                        : query.Where(m => m.CreatedBy.UserId == author.UserId);
        if (status != null)
            query = query.Where(m => m.Status == status.Value);
        return query;
    }

    private readonly IUsersService _users;

    /// <summary>
    /// Used by the paged readers whenever pageSize is zero or less.
    /// </summary>
    public const int DefaultPageSize = 30;
    private readonly IExtendedRepository<ChatMessage> _messages;
    private readonly IExtendedRepository<ChatReaction> _reactions;
    private readonly IMessageSender _messageSender;
    private readonly DbEntitiesBatchingProcessor<ChatReaction> _batchingReactionsProcessor;
}
