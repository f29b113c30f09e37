using Microsoft.Extensions.Caching.Memory;

namespace TelnoVik.Talk.Messaging.Extensions.Services;

/// <summary>
/// Process-wide record of recently seen message ids, kept only for consumer and message pairs that
/// opted in.
/// </summary>
internal class MessageIdempotencyGuard
{
    public static MessageIdempotencyGuard Instance => LazyInstance.Value;

    /// <summary>
    /// Each entry has Size 1, so the limit counts entries rather than bytes: 30 * 1024 * 1024 =
    /// 31,457,280 ids. When it is reached, compaction removes 10%.
    /// </summary>
    private readonly IMemoryCache _cache = new MemoryCache(
        new MemoryCacheOptions
        {
            SizeLimit = 30 * 1024 * 1024,
            CompactionPercentage = 0.1,
        }
    );

    /// <summary>
    /// A redelivery arriving more than 3 hours after the first is not detected.
    /// </summary>
    private readonly TimeSpan _ttl = TimeSpan.FromHours(3);

    private readonly HashSet<string> _idempotencyEnabledForMessageType = [];

    private MessageIdempotencyGuard()
    {
    }

    /// <summary>
    /// Consumers can process redelivered messages multiple times
    /// because rolled-back transactions don't update inbox, but write to it, if MassTransit has redelivery configured
    /// </summary>
    public void EnableIdempotencyForMessageType(
        Type consumerType,
        Type messageType)
    {
        _idempotencyEnabledForMessageType.Add(GetKey(consumerType, messageType));
    }

    /// <summary>
    /// Определяем, потребили ли мы сообщение
    /// </summary>
    /// <returns>Если сообщение МОЖЕТ быть потреблено - false, в противном случае - true</returns>
    public bool IsMessageProcessed(Type consumerType, Type messageType, string messageId)
    {
        // Pairs that were not enabled are never tracked and always count as unprocessed.
        if (!_idempotencyEnabledForMessageType.TryGetValue(GetKey(consumerType, messageType), out var lockObject))
            return false;

        // ReSharper disable once InconsistentlySynchronizedField
        lock (lockObject)
        {
            // The check and the insert run under one lock, so two concurrent deliveries of the
            // same id cannot both pass. Cache keys combine the enabled pair and the message id.
            var cacheKey = GetCacheKey(lockObject, messageId);
            if (_cache.TryGetValue(cacheKey, out _))
                return true;

            _cache.Set(
                cacheKey,
                string.Empty,
                new MemoryCacheEntryOptions
                {
                    Size = 1,
                    AbsoluteExpirationRelativeToNow = _ttl,
                });
            return false;
        }
    }

    /// <summary>
    /// Called on failure so that a redelivery is processed again.
    /// </summary>
    public void ResetMessageProcessed(string messageId)
    {
        foreach (var pairKey in _idempotencyEnabledForMessageType)
            _cache.Remove(GetCacheKey(pairKey, messageId));
    }

    private static string GetCacheKey(string pairKey, string messageId)
    {
        return $"{pairKey}|{messageId}";
    }

    private static string GetKey(Type consumerType, Type messageType)
    {
        return $"{consumerType.FullName}.{messageType.FullName}";
    }

    private static readonly Lazy<MessageIdempotencyGuard> LazyInstance = new Lazy<MessageIdempotencyGuard>(() => new MessageIdempotencyGuard());
}
