/*
 * Keeps a per-host record of broadcasting tasks in Redis as a sorted set. Each member is a task
 * id, scored by its expiry time in Unix milliseconds, with long.MaxValue meaning no expiry. Adding
 * sets the key's lifetime, removing prunes expired entries and deletes an empty set, and the read
 * methods count entries or add up the remaining time. When no Redis connection can be made, writes
 * do nothing and reads return 0.
 */
using Microsoft.Extensions.Logging;
using StackExchange.Redis;

using TelnoVik.Talk.DistributedCache.Connection;

namespace TelnoVik.Talk.Broadcasting.Tasks.Services
{
    public class SendBroadcastingTaskHistory : ISendBroadcastingTaskHistory
    {
        public SendBroadcastingTaskHistory(
            IRedisConnectionFactory connectionFactory,
            TimeProvider timeProvider,
            ILogger<SendBroadcastingTaskHistory> logger)
        {
            _connectionFactory = connectionFactory;
            _timeProvider = timeProvider;
            _logger = logger;
        }

        public async Task AddBroadcastingTask(string hostName, string taskId, TimeSpan ttl = default)
        {
            var key = GetKey(hostName);

            long ttlScore;
            // A zero, negative or default ttl means no expiry. Otherwise, with now at 1,000,000 ms
            // and a 30 s ttl, the score is 1,030,000.
            if (ttl > TimeSpan.Zero)
                ttlScore = _timeProvider.GetUtcNow().Add(ttl).ToUnixTimeMilliseconds();
            else
                ttlScore = long.MaxValue;

            if (await GetDatabase() is not { } db)
                return;

            // Adding the same task id again only updates its score, so each task appears once per
            // host.
            await db.SortedSetAddAsync(key, taskId, ttlScore).ConfigureAwait(false);

            // The key's expiry follows the latest-expiring entry, so the whole set lives until the
            // longest ttl runs out; an entry without a ttl keeps the key without expiry.
            var longest = await db.SortedSetRangeByRankWithScoresAsync(key, 0, 0, Order.Descending).ConfigureAwait(false);
            if (longest.Length == 0)
                return;
            if (longest[0].Score >= long.MaxValue)
                await db.KeyPersistAsync(key).ConfigureAwait(false);
            else
                await db.KeyExpireAsync(key, TimeSpan.FromMilliseconds(longest[0].Score - _timeProvider.GetUtcNow().ToUnixTimeMilliseconds())).ConfigureAwait(false);
        }

        public async Task RemoveBroadcastingTask(string hostName, string taskId)
        {
            var key = GetKey(hostName);
            if (await GetDatabase() is not { } db)
                return;

            await db.SortedSetRemoveAsync(key, taskId).ConfigureAwait(false);

            var now = _timeProvider.GetUtcNow().ToUnixTimeMilliseconds();
            // After the removal, every entry whose expiry score is at or before the current time
            // is cleared. This request is sent fire-and-forget.
            await db.SortedSetRemoveRangeByScoreAsync(key, double.NegativeInfinity, now, flags: CommandFlags.FireAndForget).ConfigureAwait(false);

            var tasksCount = await db
                            .SortedSetLengthAsync(key).ConfigureAwait(false);

            // The key is deleted once no tasks are left for the host.
            if (tasksCount == 0)
                await db.KeyDeleteAsync(key).ConfigureAwait(false);
        }

        public async Task<int> GetBroadcastingTasksCount(string hostName)
        {
            var key = GetKey(hostName);
            if (await GetDatabase() is not { } db)
                return 0;

            // This is the raw set size, so it includes entries that are past their expiry but have
            // not yet been pruned by a removal.
            return (int)await db.SortedSetLengthAsync(key).ConfigureAwait(false);
        }

        public async Task<double> GetSummaryRemainingTtl(string hostName)
        {
            var key = GetKey(hostName);
            if (await GetDatabase() is not { } db)
                return 0L;

            var entries = await db.SortedSetRangeByRankWithScoresAsync(key);

            var nowMs = _timeProvider.GetUtcNow().ToUnixTimeMilliseconds();

            // The result is the remaining milliseconds of each entry added together, with past
            // entries counting 0. For example, entries 5,000 ms and 3,000 ms ahead plus one
            // expired entry give 8,000. An entry with no ttl adds close to long.MaxValue.
            return entries.Sum(entry => entry.Score - nowMs > 0 ? entry.Score - nowMs : 0);
        }

        /// <summary>
        /// Connection failures are logged as warnings and become null, and each caller treats null
        /// as nothing to do.
        /// </summary>
        private async Task<IDatabase?> GetDatabase()
        {
            try
            {
                return (await _connectionFactory.EnsureConnection()).GetDatabase();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Не удалось получить соединение к Redis");
                return null;
            }
        }

        /// <summary>
        /// The host name becomes the key suffix, so host "h1" maps to "broadcastingTasks:h1".
        /// </summary>
        private static string GetKey(string hostName) => "broadcastingTasks:" + hostName;

        private readonly IRedisConnectionFactory _connectionFactory;
        private readonly TimeProvider _timeProvider;
        private readonly ILogger _logger;
    }
}
