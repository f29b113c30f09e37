/*
 * Wraps HybridCache so that each operation logs a failure and rethrows it as
 * TalkDistributedCacheException carrying the original message. Get and TryGet turn
 * GetOrCreateAsync into pure reads: the factory does nothing, and the write-disabling flags,
 * merged with the caller's flags, keep a miss from being stored in either tier. A cached value
 * that cannot be cast to the requested type is treated as stale. The key is removed and a default
 * or empty result is returned instead of an exception. Set, Remove, RemoveByTag and GetOrCreate
 * pass straight through with the same error wrapping.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Caching.Hybrid;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.DistributedCache.Exceptions;

namespace TelnoVik.Talk.DistributedCache.HybridCaching;

internal sealed class TalkHybridCache
{
    public TalkHybridCache(HybridCache cache, ILogger logger)
    {
        _cache = cache;
        _logger = logger;
        // Both write flags are OR-ed into every read call, so the default produced on a miss never
        // reaches the local or the distributed store.
        _disableWriteFlags = HybridCacheEntryFlags.DisableLocalCacheWrite
                             | HybridCacheEntryFlags.DisableDistributedCacheWrite;
    }

    public async ValueTask<T> Get<T>(string key, HybridCacheEntryFlags flags, CancellationToken token = default)
    {
        try
        {
            // On a miss, DoNothing runs and its default is returned. Get therefore cannot tell an
            // absent key from a stored default; TryGet makes that distinction.
            return await _cache.GetOrCreateAsync(key, DoNothing<T>, new()
                                                                          {
                                                                              Flags = _disableWriteFlags | flags,
                                                                          }, tags: default, token).ConfigureAwait(false);
        }
        catch (InvalidCastException ex)
        {
            _logger.LogWarning(ex, "Ошибка возврата значения из кэша из-за преобразования типов." +
                                   " Удаляем старое значение и возвращаем значение по-умолчанию");
            // The entry is removed before returning, so the next read or GetOrCreate no longer
            // finds the value of the wrong type. If Remove itself fails, its
            // TalkDistributedCacheException escapes from here.
            await Remove(key, token);
            return default!;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Во время получения объекта по ключу '{key}' произошла непредвиденная ошибка", key);
            throw new TalkDistributedCacheException(ex.Message);
        }
    }

    public async ValueTask<MaybeValue<T>> TryGet<T>(string key, HybridCacheEntryFlags flags, CancellationToken token = default)
    {
        try
        {
            // Starts true and is flipped only if HybridCache has to call the factory, that is,
            // when no tier held the key.
            var isFound = new BoolValueWrapper(true);
            // The state overload passes isFound into the callback instead of capturing it. Because
            // the wrapper is a reference type, the change made inside the callback is visible here
            // after the await.
            var value = await _cache.GetOrCreateAsync<BoolValueWrapper, T>(key, isFound, (state, _) =>
                                                                   {
                                                                       state.Value = false;
                                                                       return default;
                                                                   }, new()
                                                                          {
                                                                              Flags = _disableWriteFlags | flags,
                                                                          }, tags: default, token).ConfigureAwait(false);
            // A found entry whose stored value is null or default still yields FromValue, which is
            // what separates it from None.
            return isFound.Value ? MaybeValue<T>.FromValue(value) : MaybeValue<T>.None;
        }
        catch (InvalidCastException ex)
        {
            _logger.LogError(ex, "Ошибка возврата значения из кэша из-за преобразования типов." +
                                 " Удаляем старое значение и возвращаем значение по-умолчанию");
            await Remove(key, token);
            return MaybeValue<T>.None;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Во время получения объекта по ключу '{key}' произошла непредвиденная ошибка", key);
            throw new TalkDistributedCacheException(ex.Message);
        }
    }

    public async ValueTask Set<T>(string key, T value, HybridCacheEntryOptions options, IEnumerable<string>? tags = null, CancellationToken token = default)
    {
        try
        {
            await _cache.SetAsync(key, value, options, tags, token);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Во время сохранения объекта по ключу '{key}' в кэш произошла непредвиденная ошибка", key);
            throw new TalkDistributedCacheException(ex.Message);
        }
    }

    public async ValueTask Remove(string key, CancellationToken token = default)
    {
        try
        {
            await _cache.RemoveAsync(key, token);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Во время удаления объекта по ключу '{key}' произошла непредвиденная ошибка", key);
            throw new TalkDistributedCacheException(ex.Message);
        }
    }

    public async ValueTask RemoveByTag(string tag, CancellationToken token = default)
    {
        try
        {
            await _cache.RemoveByTagAsync(tag, token);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Во время удаления объектов по тэгу '{tag}' произошла непредвиденная ошибка", tag);
            throw new TalkDistributedCacheException(ex.Message);
        }
    }

    public async ValueTask<T> GetOrCreate<T>(string key, Func<CancellationToken, ValueTask<T>> factory, HybridCacheEntryOptions options, IEnumerable<string>? tags = null, CancellationToken token = default)
    {
        try
        {
            return await _cache.GetOrCreateAsync(key, factory, options, tags, token).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Во время получения/создания объекта по ключу '{key}' произошла непредвиденная ошибка", key);
            throw new TalkDistributedCacheException(ex.Message);
        }
    }

    /// <summary>
    /// Shared no-op factory for Get. It is static and stateless, so no closure is created per call.
    /// </summary>
    private static ValueTask<T> DoNothing<T>(CancellationToken _) => ValueTask.FromResult<T>(default!);

    /// <summary>
    /// Mutable holder for the found flag in TryGet. It is a record class rather than a struct, so
    /// the callback changes the same instance the caller reads afterwards.
    /// </summary>
    private record BoolValueWrapper
    {
        public BoolValueWrapper(bool value)
        {
            Value = value;
        }

        public bool Value { get; set; }
    }

    private readonly HybridCache _cache;
    private readonly ILogger _logger;
    private readonly HybridCacheEntryFlags _disableWriteFlags;
}
