/*
 * Answers whether a room is a stream by asking IRoomGetService once per domain and room name, then
 * keeping the answer in the injected IMemoryCache for one minute so that repeated events for the
 * same room skip the lookup.
 */
using System;
using System.Threading.Tasks;
using Kontur.Utilities.Convertions.Time;
using Microsoft.Extensions.Caching.Memory;
using TelnoVik.Talk.Rooms.Services;

namespace TelnoVik.Talk.Dlp.EventsProducers.Cache
{
    public sealed class RoomsCache : IRoomsCache
    {
        public RoomsCache(IMemoryCache cache, IRoomGetService roomGetService)
        {
            cache_ = cache;
            roomGetService_ = roomGetService;
        }

        public async Task<RoomCacheEntry> Get(string domainId, string roomName)
        {
            // The key combines both ids, so domain "d1" and room "r" give "dlp.roomName.d1-r".
            var cacheSuffix = $"dlp.roomName.{domainId}-{roomName}";

            return await cache_.GetOrCreateAsync(
                cacheSuffix,
                async cacheEntry =>
                {
                    // Absolute expiry counts from when the entry is created, so a room's flag is
                    // refreshed at most a minute after its first lookup, however often it is read.
                    cacheEntry.SetAbsoluteExpiration(_cachePeriod);

                    var room = await roomGetService_.GetByName(domainId, roomName);
                    // A room that is not found is cached as not a stream, so its events are still
                    // published.
                    return room == null
                               ? new RoomCacheEntry(false)
                               : new RoomCacheEntry(room.IsStream);
                });
        }


        private readonly IMemoryCache cache_;
        private readonly IRoomGetService roomGetService_;

        private readonly TimeSpan _cachePeriod = 1.Minutes();
    }
}
