// Stand-in for Backyard.Data.Extensions (not served by any registry): awaitable terminal operators on the
// IQueryable that IRepository<T>.GetAll() returns. A MongoDB query runs through the driver's async cursor;
// any other queryable (in-memory) is evaluated at once.
using System.Linq.Expressions;
using MongoDB.Driver.Linq;

namespace Backyard.Data.Extensions;

public static class QueryableAsyncExtensions
{
    public static async Task<List<T>> ToListAsync<T>(this IQueryable<T> source, CancellationToken cancellationToken = default)
    {
        if (source.Provider is IMongoQueryProvider)
            return await MongoQueryable.ToListAsync(source, cancellationToken);
        return source.ToList();
    }

    public static async Task<T[]> ToArrayAsync<T>(this IQueryable<T> source, CancellationToken cancellationToken = default)
    {
        return (await source.ToListAsync(cancellationToken)).ToArray();
    }

    public static async Task<Dictionary<TKey, TValue>> ToDictionaryAsync<T, TKey, TValue>(this IQueryable<T> source, Func<T, TKey> keySelector, Func<T, TValue> valueSelector, CancellationToken cancellationToken = default)
    {
        return (await source.ToListAsync(cancellationToken)).ToDictionary(keySelector, valueSelector);
    }

    public static Task<T> FirstOrDefaultAsync<T>(this IQueryable<T> source, CancellationToken cancellationToken = default)
    {
        if (source.Provider is IMongoQueryProvider)
            return MongoQueryable.FirstOrDefaultAsync(source, cancellationToken);
        return Task.FromResult(source.FirstOrDefault());
    }

    public static Task<T> FirstOrDefaultAsync<T>(this IQueryable<T> source, Expression<Func<T, bool>> predicate, CancellationToken cancellationToken = default)
    {
        return source.Where(predicate).FirstOrDefaultAsync(cancellationToken);
    }

    public static Task<int> CountAsync<T>(this IQueryable<T> source, CancellationToken cancellationToken = default)
    {
        if (source.Provider is IMongoQueryProvider)
            return MongoQueryable.CountAsync(source, cancellationToken);
        return Task.FromResult(source.Count());
    }

    public static Task<int> CountAsync<T>(this IQueryable<T> source, Expression<Func<T, bool>> predicate, CancellationToken cancellationToken = default)
    {
        return source.Where(predicate).CountAsync(cancellationToken);
    }

    public static Task<bool> AnyAsync<T>(this IQueryable<T> source, CancellationToken cancellationToken = default)
    {
        if (source.Provider is IMongoQueryProvider)
            return MongoQueryable.AnyAsync(source, cancellationToken);
        return Task.FromResult(source.Any());
    }

    public static Task<bool> AnyAsync<T>(this IQueryable<T> source, Expression<Func<T, bool>> predicate, CancellationToken cancellationToken = default)
    {
        return source.Where(predicate).AnyAsync(cancellationToken);
    }
}
