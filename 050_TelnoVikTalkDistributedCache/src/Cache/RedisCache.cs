/*
 * Redis-backed cache that stores values as UTF-8 JSON bytes through IDistributedCache, the same
 * encoding InMemoryCache uses. Each operation logs the failing key before rethrowing as
 * TalkDistributedCacheException, and Get also logs a warning when a read is slow.
 */
using System.Diagnostics;
using System.Text;
using System.Text.Json;

using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.DistributedCache.Configurations;
using TelnoVik.Talk.DistributedCache.Exceptions;

using StackExchange.Redis;

namespace TelnoVik.Talk.DistributedCache.Cache;

/// <summary>
/// Only RedisException and TimeoutException are converted to TalkDistributedCacheException, which is what triggers the
/// fallback; serialization errors propagate unchanged.
/// </summary>
internal class RedisCache : ITalkDistributedCache
{
    public RedisCache(IDistributedCache distributedCache,
                      DistributedCacheConfiguration configuration,
                      ILogger<RedisCache> logger)
    {
        _distributedCache = distributedCache;
        _configuration = configuration;
        _logger = logger;
    }

    public async Task<T?> Get<T>(string key, CancellationToken token = default)
        where T : class
    {
        try
        {
            // Only the GetAsync round trip is timed, not deserialization. A read that takes 501 ms
            // logs a warning, while one that takes exactly 500 ms does not.
            var stopwatch = Stopwatch.StartNew();

            var resultBytes = await _distributedCache.GetAsync(key, token);

            if (stopwatch.ElapsedMilliseconds > LongCacheGettingElapsedTimeInMsThreshold)
                _logger.LogWarning("Запрос к распределенному кэшу по ключу {key} выполнен за {elapsed}мс", key, stopwatch.ElapsedMilliseconds);

            if (resultBytes is not null)
            {
                return JsonSerializer.Deserialize<T>(Encoding.UTF8.GetString(resultBytes));
            }

            // A missing key returns null rather than throwing, so callers such as GetOrCreate
            // treat it as a miss.
            return default;
        }
        catch (Exception ex) when (ex is RedisException or TimeoutException)
        {
            _logger.LogError(ex, "Во время получения объекта по ключу '{key}' из распределенного кэша произошла непредвиденная ошибка", key);
            // The new exception keeps only the message; the original is logged just above but is
            // not attached as the inner exception.
            throw new TalkDistributedCacheException(ex.Message);
        }
    }

    public async Task Set<T>(string key, T value, DistributedCacheEntryOptions? options = default, CancellationToken token = default)
        where T : class
    {
        try
        {
            var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value));

            // Without caller options the entry gets the configured absolute lifetime, which is
            // 1800 seconds unless configured otherwise. Caller options are passed through
            // unchanged, including any sliding expiration.
            if (options == null)
            {
                await _distributedCache.SetAsync(key, bytes, new DistributedCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = _configuration.AbsoluteExpirationRelativeToNow
                }, token);
            }
            else
            {
                await _distributedCache.SetAsync(key, bytes, options, token);
            }
        }
        catch (Exception ex) when (ex is RedisException or TimeoutException)
        {
            _logger.LogError(ex, "Во время сохранения объекта по ключу '{key}' в распределенный кэш произошла непредвиденная ошибка", key);
            throw new TalkDistributedCacheException(ex.Message);
        }
    }

    public async Task Remove(string key, CancellationToken token = default)
    {
        try
        {
            await _distributedCache.RemoveAsync(key, token);
        }
        catch (Exception ex) when (ex is RedisException or TimeoutException)
        {
            _logger.LogError(ex, "Во время удаления объекта по ключу '{key}' из распределенного кэша произошла непредвиденная ошибка", key);
            throw new TalkDistributedCacheException(ex.Message);
        }
    }

    /// <summary>
    /// Millisecond threshold for the slow-read warning in Get, compared with strict greater-than.
    /// </summary>
    private const int LongCacheGettingElapsedTimeInMsThreshold = 500;

    private readonly DistributedCacheConfiguration _configuration;
    private readonly IDistributedCache _distributedCache;
    private readonly ILogger<RedisCache> _logger;
}
