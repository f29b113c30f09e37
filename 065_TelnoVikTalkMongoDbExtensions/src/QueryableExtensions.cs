/*
 * Casts a plain LINQ queryable back to the MongoDB driver's queryable interface.
 */
using System.Linq;

using MongoDB.Driver.Linq;

namespace TelnoVik.Talk.MongoDb.Extensions;

public static class QueryableExtensions
{
    /// <summary>
    /// Throws InvalidCastException when the source does not implement IMongoQueryable; nothing is
    /// wrapped.
    /// </summary>
    public static IMongoQueryable<TEntity> AsMongoQueryable<TEntity>(this IQueryable<TEntity> queryable)
        => (IMongoQueryable<TEntity>)queryable;
}
