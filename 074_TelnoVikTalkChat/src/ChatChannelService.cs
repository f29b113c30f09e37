/*
 * Manages chat channel records in a MongoDB-backed repository, keyed by domain, room and channel
 * id. Lookups either run LINQ over the repository or build driver filters, and writes go through
 * bulk or single-document updates. UpdateArtefacts asks the chat service for the message count and
 * last message within the channel's lifetime and stores them on the record. Close and the
 * date-aware Get both work on a channel's CreatedDate to ClosedDate window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Backyard.Data.Extensions;

using MongoDB.Driver;

using TelnoVik.Talk.Chat.Entities;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Chat
{
    public class ChatChannelService : IChatChannelService
    {
        /// <summary>
        /// Channel store; every query and update in this class goes through it.
        /// </summary>
        private readonly IExtendedRepository<ChatChannel> _channels;
        /// <summary>
        /// Used only by UpdateArtefacts, for message counts and last messages.
        /// </summary>
        private readonly IChatService _chatService;

        public ChatChannelService(IExtendedRepository<ChatChannel> channels, IChatService chatService)
        {
            _channels = channels;
            _chatService = chatService;
        }

        /// <summary>
        /// Looks up one channel by domain, room and channel id. Take(1) followed by Single makes an
        /// empty result throw InvalidOperationException, and that is the cue to insert the given
        /// channel and return that same instance unchanged.
        /// </summary>
        public async Task<ChatChannel> GetOrCreate(ChatChannel channel)
        {
            try
            {
                return (await _channels.GetAll()
                                       .Where(c => c.DomainId == channel.DomainId && c.RoomName == channel.RoomName && c.ChannelId == channel.ChannelId)
                                       .Take(1)
                                       .ToArrayAsync())
                       .Single();
            }
            catch (InvalidOperationException)
            {
                await _channels.TryAdd(channel);
                return channel;
            }
        }

        /// <summary>
        /// Returns null when no channel matches all three keys.
        /// </summary>
        public async Task<ChatChannel?> Get(string domainId, string roomName, string channelId)
        {
            return await _channels.GetAll()
                                  .FirstOrDefaultAsync(c => c.DomainId == domainId && c.RoomName == roomName && c.ChannelId == channelId);
        }

        /// <summary>
        /// Returns channels open at existsOnDate (UTC now when omitted), most recently active
        /// first. Example: a channel created at 10:00 and closed at 11:00 is returned for 10:30 and
        /// for 11:00 but not for 11:01. A channel with no ClosedDate is returned for any time from
        /// 10:00 on.
        /// </summary>
        public async Task<ChatChannel[]> Get(string domainId, string roomName, DateTime? existsOnDate = null)
        {
            existsOnDate ??= DateTime.UtcNow;
            return await _channels.GetAll()
                                  .Where(c => c.DomainId == domainId && c.RoomName == roomName && c.CreatedDate <= existsOnDate && (c.ClosedDate == null || c.ClosedDate >= existsOnDate))
                                  .OrderByDescending(c => c.LastActivityDate)
                                  .ToArrayAsync();
        }

        /// <summary>
        /// Matches channels of one domain whose id is in channelIds, whatever their room; an empty
        /// array matches nothing.
        /// </summary>
        public async Task<ChatChannel[]> Get(string domainId, string[] channelIds)
        {
            var filter = Builders<ChatChannel>.Filter.Eq(x => x.DomainId, domainId) &
                         Builders<ChatChannel>.Filter.In(x => x.ChannelId, channelIds);

            return (await _channels.Find(filter)).ToArray();
        }

        public async Task Close(string domainId, string roomName, DateTime conferenceStartDate, DateTime? conferenceEndDate = null)
        {
            conferenceEndDate ??= DateTime.UtcNow;
            var updateDefinition = Builders<ChatChannel>.Update.Set(channel => channel.ClosedDate, conferenceEndDate);
            // Sets ClosedDate to conferenceEndDate (UTC now when omitted) on the room's channels
            // and on sub-rooms named roomName@…. For room "r1" this covers "r1" and "r1@x" but not
            // "r10". Channels that are still open get closed, and channels already closed are
            // re-stamped only if they were created inside the conference window.
            await _channels.TryUpdateMany(
                c => c.DomainId == domainId &&
                     (c.RoomName == roomName || c.RoomName.StartsWith(roomName + "@")) &&
                     (c.ClosedDate == null || (c.CreatedDate >= conferenceStartDate && c.CreatedDate <= conferenceEndDate)),
                updateDefinition);
        }

        /// <summary>
        /// Counts messages and fetches the last message only within the channel's CreatedDate to
        /// ClosedDate span. It then saves both as Artefacts on the stored record matched by domain
        /// and channel id, and returns a copy of the given channel carrying the new artefacts.
        /// </summary>
        public async Task<ChatChannel> UpdateArtefacts(ChatChannel channel)
        {
            var messagesCount = await _chatService.GetMessagesCount(channel.DomainId, channel.RoomName, channel.ChannelId, channel.CreatedDate, channel.ClosedDate);
            var lastMessage = await _chatService.GetLastMessage(channel.DomainId, channel.RoomName, channel.ChannelId, channel.CreatedDate, channel.ClosedDate);
            var artefacts = new ChatChannelArtefacts(messagesCount, lastMessage);
            await _channels.FindOneAndUpdate<object>(
                c => c.DomainId == channel.DomainId && c.ChannelId == channel.ChannelId,
                new List<KeyValuePair<Expression<Func<ChatChannel, object>>, object>>
                {
                    new(c => c.Artefacts, artefacts)
                },
                null);
            return channel with { Artefacts = artefacts };
        }

        public async Task UpdateActivityDate(string[] channelIds)
        {
            var nowDate = DateTime.Now;
            var filter = Builders<ChatChannel>.Filter.In(channel => channel.ChannelId, channelIds);
            // Stamps the current local time as LastActivityDate on every channel whose id is in
            // channelIds.
            var updateDefinition = Builders<ChatChannel>.Update.Set(channel => channel.LastActivityDate, nowDate);

            await _channels.TryUpdateMany(filter, updateDefinition);
        }

        public async Task UpdateAnonymousName(string domainId, string roomName, string anonymousId, string newAnonymousName)
        {
            var channelIdFilter = Builders<ChatChannel>.Filter.Eq(x => x.DomainId, domainId) &
                                  Builders<ChatChannel>.Filter.Eq(x => x.RoomName, roomName);
            // The path uses raw stored field names, so it bypasses the expression mapping. The
            // $[participant] placeholder is bound by the array filter below, which sets
            // anonymousName on each participant element whose anonymousId equals anonymousId.
            var update = Builders<ChatChannel>.Update
                                              .Set("participants.$[participant].anonymousName", newAnonymousName);
            var arrayFilters = new List<ArrayFilterDefinition>
                               {
                                   new BsonDocumentArrayFilterDefinition<MongoDB.Bson.BsonDocument>(new MongoDB.Bson.BsonDocument("participant.anonymousId", anonymousId))
                               };

            await _channels.FindOneAndUpdate(
                channelIdFilter,
                update,
                null,
                new FindOneAndUpdateOptions<ChatChannel> { ArrayFilters = arrayFilters });
        }
    }
}
