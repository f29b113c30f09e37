/*
 * Keeps each domain and room's current conference in memory for one minute and asks the history
 * service on a miss. The key joins domain id and room name with a hyphen, and the factory sets the
 * expiry before awaiting the service's get-or-add.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

using TelnoVik.Talk.ConferencesHistory.Entities;

namespace TelnoVik.Talk.ConferencesHistory.Services
{
    public interface IConferencesHistoryCache
    {
        Task<ConferenceHistory> GetOrAddCurrentConference(string domainId, string roomName);
    }

    internal class ConferencesHistoryCache : IConferencesHistoryCache
    {
        /// <summary>
        /// Short lifetime, so a changed current conference shows up within a minute.
        /// </summary>
        private static readonly TimeSpan CacheTtl = TimeSpan.FromMinutes(1);

        private readonly IConferencesHistoryService _conferencesHistoryService;
        private readonly IMemoryCache _memoryCache;

        public ConferencesHistoryCache(IConferencesHistoryService conferencesHistoryService,
                                       IMemoryCache memoryCache)
        {
            _conferencesHistoryService = conferencesHistoryService;
            _memoryCache = memoryCache;
        }

        public async Task<ConferenceHistory> GetOrAddCurrentConference(string domainId, string roomName)
        {
            return await _memoryCache.GetOrCreateAsync(domainId + "-" + roomName, async entry =>
            {
                // Absolute expiry drops the entry one minute after creation, even if it is read
                // often.
                entry.AbsoluteExpirationRelativeToNow = CacheTtl;
                return await _conferencesHistoryService.GetOrAddCurrentConference(domainId, roomName);
            });
        }
    }
}
