/*
 * Data access for Room documents in MongoDB, built on the shared extended repository base. Lookups
 * by unique name split large inputs into batches of OR filters, run them in sequence and merge the
 * results. The update and moderator removal methods each send a single write request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using MongoDB.Bson;
using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Data
{
    internal class RoomsRepository : CoreExtendedRepository<Room>, IRoomsRepository
    {
        public RoomsRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<CoreMongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }

        /// <summary>
        /// Every pair becomes one Set on the same room, and all of them go out as one combined
        /// update, so the fields change together. All values must share type T, so fields of
        /// different types need separate calls.
        /// </summary>
        public async Task<Room> FindOneAndUpdate<T>(string roomId, IEnumerable<KeyValuePair<Expression<Func<Room, T>>, T>> expressions)
        {
            var filter = Builders<Room>.Filter.Eq(x => x.Id, roomId);

            var update = Builders<Room>.Update;
            var updateSequence = expressions.Select(expression =>
            {
                var result = update.Set(expression.Key, expression.Value);
                return result;
            }).ToList();

            // ReturnDocument.After makes the caller receive the room with the new values, or null
            // when no room has this id.
            return await Entities.FindOneAndUpdateAsync(
                filter,
                update.Combine(updateSequence),
                new FindOneAndUpdateOptions<Room, Room> {ReturnDocument = ReturnDocument.After});
        }

        public async Task<Room[]> FindByRoomUniqueNames(ArraySegment<RoomUniqueName> names, CancellationToken cancellationToken = default, bool streamRoomsOnly = false)
        {
            // An empty segment returns at once, so no empty OR filter is ever sent to the server.
            if (names.Count == 0)
                return [];
            // Caps how many name conditions one OR filter holds. For example, 450 names become
            // batches of 200, 200 and 50, giving three queries that run one after another.
            var maxRoomsPerRequest = 200;

            var result = new List<Room>();
            foreach (var batch in names.Chunk(maxRoomsPerRequest))
            {
                var rooms = await FindByRoomUniqueNamesBatch(batch, cancellationToken, streamRoomsOnly);
                result.AddRange(rooms);
            }

            // The same name listed in two batches would fetch the same room twice. Deduplicating
            // on name and domain keeps only the first copy of each.
            var dedupedRooms = result
                .DistinctBy(r => (r.RoomName, r.DomainId))
                .ToArray();
            return dedupedRooms;

            // The parameters shadow the outer ones on purpose, so each call sees only its own
            // batch of names.
            async Task<List<Room>> FindByRoomUniqueNamesBatch(ArraySegment<RoomUniqueName> names, CancellationToken cancellationToken, bool streamRoomsOnly = false)
            {
                // Each name matches on both domain and room name. In stream-only mode, rooms whose
                // stream key is null or empty are also excluded.
                var match = streamRoomsOnly
                                ? Builders<Room>.Filter.Or(
                                    names.Select(roomName => Builders<Room>.Filter.And(
                                                     Builders<Room>.Filter.Eq(x => x.DomainId, roomName.DomainId),
                                                     Builders<Room>.Filter.Eq(x => x.RoomName, roomName.RoomName),
                                                     Builders<Room>.Filter.Ne(x => x.StreamKey, null),
                                                     Builders<Room>.Filter.Ne(x => x.StreamKey, string.Empty)))
                                           .ToArray())
                                : Builders<Room>.Filter.Or(
                                    names.Select(roomName => Builders<Room>.Filter.And(
                                                     Builders<Room>.Filter.Eq(x => x.DomainId, roomName.DomainId),
                                                     Builders<Room>.Filter.Eq(x => x.RoomName, roomName.RoomName)))
                                           .ToArray());
                return await Aggregate().Match(match).ToListAsync(cancellationToken);
            }
        }

        public Task DeleteUserFromModeratorsAsync(string domainId, string userKey)
        {
            var filter = Builders<Room>.Filter.Eq(x => x.DomainId, domainId);
            // Removes every moderator entry with this user key from all rooms in the domain. Rooms
            // where the user is not a moderator stay as they are.
            var update = Builders<Room>.Update.PullFilter(x => x.Moderators, m => m.UserKey == userKey);
            return Entities.UpdateManyAsync(filter, update);
        }
    }
}
