/*
 * Declares the cache contract for callers: plain and maybe-style reads, read-through creation
 * through a factory, writes with expiration and tags, and removal by key or by tag. Set accepts
 * only reference types and marks the value as non-null. GetOrCreate can opt out of storing null
 * results.
 */
using System.Diagnostics.CodeAnalysis;

namespace TelnoVik.Talk.DistributedCache.Abstractions;

public interface ITalkDistributedCache
{
    const string CrossServicesCacheName = "CrossServicesCache";

    ValueTask<T> Get<T>(string key, CancellationToken token = default);

    ValueTask<MaybeValue<T>> TryGet<T>(string key, CancellationToken token = default);

    ValueTask<T> GetOrCreate<T>(
        string key,
        Func<CancellationToken, ValueTask<T>> factory,
        TimeSpan? expiration = null,
        TimeSpan? localExpiration = null,
        IEnumerable<string>? tags = null,
        bool skipNullCaching = false,
        CancellationToken token = default);

    ValueTask Set<T>(
        string key,
        [DisallowNull] T value,
        TimeSpan? expiration = null,
        TimeSpan? localExpiration = null,
        IEnumerable<string>? tags = null,
        CancellationToken token = default)
        where T : class;

    ValueTask Remove(string key, CancellationToken token = default);

    ValueTask RemoveByTag(string tag, CancellationToken token = default);
}
