/*
 * Declares an in-memory counterpart of the distributed cache contract, with the same read,
 * read-through, write and removal shapes plus a Count of entries. Unlike the distributed version,
 * it takes a single expiration, and its Set has no class constraint or null annotation on the
 * value.
 */
namespace TelnoVik.Talk.DistributedCache.Abstractions;

public interface ITalkInMemoryCache
{
    ValueTask<T> Get<T>(string key, CancellationToken token = default);

    ValueTask<MaybeValue<T>> TryGet<T>(string key, CancellationToken token = default);

    int Count { get; }

    ValueTask<T> GetOrCreate<T>(
        string key,
        Func<CancellationToken, ValueTask<T>> factory,
        TimeSpan? expiration = null,
        IEnumerable<string>? tags = null,
        bool skipNullCaching = false,
        CancellationToken token = default);

    ValueTask Set<T>(
        string key,
        T value,
        TimeSpan? expiration = null,
        IEnumerable<string>? tags = null,
        CancellationToken token = default);

    ValueTask Remove(string key, CancellationToken token = default);

    ValueTask RemoveByTag(string tag, CancellationToken token = default);
}
