/*
 * Reads, records and tallies reactions to chat messages. TryAddReaction only queues a reaction in
 * the batching processor. ProcessReactions, the callback that processor was given in the
 * constructor, later upserts each queued reaction and publishes a ChatCalculateReactionsEvent
 * naming the affected messages. CalculateMessageReactions recounts one message's stored reactions
 * into that message's ReactionCounts and publishes the new totals. A reaction is tied to its user
 * by AnonymousId for guests and by UserKey otherwise, both in the batching key and in the upsert
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Backyard.Data.Extensions;

using MongoDB.Driver;

using TelnoVik.Talk.Chat.Entities;
using TelnoVik.Talk.Chat.Events;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Chat;

internal partial class ChatService
{
    /// <summary>
    /// Returns every stored reaction for the given messages of one room, removed ones included; an
    /// empty id set yields an empty list.
    /// </summary>
    public async Task<List<ChatReaction>> GetReactions(string domainId, string roomName, HashSet<string> messageIds)
    {
        return await _reactions.GetAll()
                               .Where(x => x.DomainId == domainId && x.RoomName == roomName && messageIds.Contains(x.MessageClientId))
                               .ToListAsync();
    }

    /// <summary>
    /// Guests are matched on AnonymousId and registered users on UserKey, the same identity
    /// ProcessReactions uses when upserting. Records flagged Removed are returned too.
    /// </summary>
    public async Task<List<ChatReaction>> GetUserReactions(string domainId, string roomName, UserInfo user)
    {
        var query = _reactions.GetAll()
                              .Where(x => x.DomainId == domainId && x.RoomName == roomName);
        if (user.IsAnonymous)
        {
            query = query.Where(x => x.CreatedBy.AnonymousId == user.AnonymousId);
        }
        else
        {
            query = query.Where(x => x.CreatedBy.UserKey == user.UserKey);
        }
        return await query.ToListAsync();
    }

    public async Task CalculateMessageReactions(string domainId, string roomName, string messageId)
    {
        // The reactions are loaded by domain, room and message, but the message below is updated
        // by ClientId alone.
        var reactions = await _reactions.GetAll()
                                        .Where(x => x.DomainId == domainId && x.RoomName == roomName && x.MessageClientId == messageId)
                                        .ToListAsync();

        // Each reaction type becomes one counter, ReactionCounts[type], set to the number of its
        // records not flagged Removed. For example, three "like" records with one removed set
        // ReactionCounts["like"] to 2. A type whose records are all removed is written as 0 rather
        // than dropped.
        var updateDefinition = reactions.GroupBy(x => x.Reaction)
                                        .Select(g => new KeyValuePair<System.Linq.Expressions.Expression<Func<ChatMessage, object>>, object>(
                                                    x => x.ReactionCounts[g.Key],
                                                    g.Count(x => !x.Removed)));

        // ReturnDocument.After makes the returned message carry the counts just written, and the
        // event below forwards them.
        var message = await _messages.FindOneAndUpdate(
            x => x.ClientId == messageId,
            updateDefinition,
            new FindOneAndUpdateOptions<ChatMessage> {ReturnDocument = ReturnDocument.After});

        await _messageSender.PublishEventAsync(new ChatMessageReactionsUpdatedEvent
            {
                MessageClientId = message.ClientId,
                ChannelId = message.ChannelId,
                DomainId = message.DomainId,
                ReactionCounts = message.ReactionCounts,
                RoomName = message.RoomName
            });
    }

    public Task TryAddReaction(ChatReaction reaction)
    {
        // Guests are identified by AnonymousId and registered users by UserKey, matching
        // BuildFilter in ProcessReactions.
        var userId = reaction.CreatedBy.IsAnonymous ? reaction.CreatedBy.AnonymousId : reaction.CreatedBy.UserKey;
        // The key joins domain, room, user, message and reaction. Repeated actions by one user
        // with one reaction on one message therefore share a key, while that user's other
        // reactions get separate keys.
        string BuildKey() => $"{reaction.DomainId}_{reaction.RoomName}_{userId}_{reaction.MessageClientId}_{reaction.Reaction}";
        _batchingReactionsProcessor.AddOrUpdateEntity(BuildKey(), reaction);
        // Nothing is written yet: the database upsert and the recount request happen when the
        // processor passes its batch to ProcessReactions.
        return Task.CompletedTask;
    }

    private async Task ProcessReactions(ICollection<ChatReaction> reactions)
    {
        var updates = reactions.Select(reaction =>
                                       {
                                           var filter = BuildFilter(reaction);
                                           // SetOnInsert fields are written only when the upsert
                                           // creates the record. Removed is set on every call, so
                                           // removing and re-adding a reaction flips the one
                                           // existing record instead of adding another.
                                           return new UpdateOneModel<ChatReaction>(filter, Builders<ChatReaction>.Update
                                                                                                                 .SetOnInsert(x => x.Reaction, reaction.Reaction)
                                                                                                                 .SetOnInsert(x => x.DomainId, reaction.DomainId)
                                                                                                                 .SetOnInsert(x => x.MessageClientId, reaction.MessageClientId)
                                                                                                                 .SetOnInsert(x => x.RoomName, reaction.RoomName)
                                                                                                                 .SetOnInsert(x => x.CreatedBy, reaction.CreatedBy)
                                                                                                                 .SetOnInsert(x => x.Created, reaction.Created)
                                                                                                                 .Set(x => x.Removed, reaction.Removed))
                                           {
                                               IsUpsert = true
                                           };
                                       })
                                   .ToList();

        await _reactions.UpdateAll(updates);

        // One recount item per distinct message, however many reactions it got in the batch.
        // Domain and room are taken from the first reaction seen for that message.
        var calculateReactionItems = reactions.DistinctBy(x => x.MessageClientId)
                                              .Select(x => new ReactionCalculateItem(x.DomainId, x.RoomName, x.MessageClientId));
        await _messageSender.PublishEventAsync(new ChatCalculateReactionsEvent {Items = calculateReactionItems.ToList()});

        static FilterDefinition<ChatReaction> BuildFilter(ChatReaction reaction)
        {
            var commonFilter = Builders<ChatReaction>.Filter.Where(x => x.DomainId == reaction.DomainId
                                                                        && x.RoomName == reaction.RoomName
                                                                        && x.MessageClientId == reaction.MessageClientId
                                                                        && x.Reaction == reaction.Reaction);
            // Uses the same identity field as the batching key, so each upsert targets the record
            // of this user, message and reaction.
            var userFilter = reaction.CreatedBy.IsAnonymous
                                 ? Builders<ChatReaction>.Filter.Where(x => x.CreatedBy.AnonymousId == reaction.CreatedBy.AnonymousId)
                                 : Builders<ChatReaction>.Filter.Where(x => x.CreatedBy.UserKey == reaction.CreatedBy.UserKey);
            return Builders<ChatReaction>.Filter.And(commonFilter, userFilter);
        }
    }
}
