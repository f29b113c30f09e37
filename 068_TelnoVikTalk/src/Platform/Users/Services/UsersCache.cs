/*
 * Puts a one-minute in-memory cache in front of the users service. Lookups by id and by domain
 * plus user key call the service only on a cache miss. The matching Invalidate methods remove the
 * same key, so the next lookup reloads from the service.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.Platform.Users.Domain;
using Vostok.Commons.Time;

namespace TelnoVik.Talk.Platform.Users.Services
{
	public sealed class UsersCache : IUsersCache
	{
		public UsersCache(IUsersService usersService, ITalkInMemoryCache cache)
		{
			_usersService = usersService;
			_cache = cache;
		}

		public async Task<User> Get(string userId)
		{
			var cacheKey = GetCacheKey(userId);

			return await _cache.GetOrCreate(cacheKey, async _ => await _usersService.GetById(userId), _cachePeriod);
		}

		public async ValueTask Invalidate(string userId)
		{
			var cacheKey = GetCacheKey(userId);

			await _cache.Remove(cacheKey);
		}

		public async Task<User?> GetByKey(string domainId, string userKey)
		{
			var cacheKey = GetByKeyCacheKey(domainId, userKey);

			// Entries for the same user by id and by key are separate, so each must be invalidated
			// on its own.
			return await _cache.GetOrCreate(cacheKey, async _ => await _usersService.GetByKey(domainId, userKey, false), _cachePeriod);
		}

		public async ValueTask InvalidateByKey(string domainId, string userKey)
		{
			var cacheKey = GetByKeyCacheKey(domainId, userKey);

			await _cache.Remove(cacheKey);
		}

		private string GetCacheKey(string userId)
		{
			// The prefix differs from the by-key prefix, so the two kinds of entry cannot share a
			// key.
			return "usersCache.user." + userId;
		}

		private string GetByKeyCacheKey(string domainId, string userKey)
		{
			// For domain "d1" and key "k" this gives "usersCache.userByKey.d1.k".
			return "usersCache.userByKey." + domainId + "." + userKey;
		}

		private readonly IUsersService _usersService;
		private readonly ITalkInMemoryCache _cache;
		/// <summary>
		/// Without an explicit Invalidate call, a stale user is served for at most this long.
		/// </summary>
		private readonly TimeSpan _cachePeriod = 1.Minutes();
	}
}
