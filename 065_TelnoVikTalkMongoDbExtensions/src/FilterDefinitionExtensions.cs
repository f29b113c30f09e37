/*
 * Adds fluent extensions that AND one more condition onto an existing MongoDB filter and return
 * the combined filter. Calls can be chained, for example Eq(...).Lt(...).ExcludeRemoved(), with
 * each call wrapping the previous result in a new And.
 */
using System.Linq.Expressions;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions.Entities;

namespace TelnoVik.Talk.MongoDb.Extensions;

public static class FilterDefinitionExtensions
{
    public static FilterDefinition<TDocument> Eq<TDocument, TField>(
        this FilterDefinition<TDocument> filter,
        Expression<Func<TDocument, TField>> field,
        TField value)
    {
        return Builders<TDocument>.Filter.And(
            filter,
            Builders<TDocument>.Filter.Eq(field, value));
    }

    public static FilterDefinition<TDocument> Lt<TDocument, TField>(
        this FilterDefinition<TDocument> filter,
        Expression<Func<TDocument, TField>> field,
        TField value)
    {
        return Builders<TDocument>.Filter.And(
            filter,
            Builders<TDocument>.Filter.Lt(field, value));
    }

    /// <summary>
    /// Keeps only documents whose IsRemoved is false or null. The $in over [false, null] also
    /// matches documents that lack the field, so entities saved before the flag existed are not
    /// filtered out.
    /// </summary>
    public static FilterDefinition<T> ExcludeRemoved<T>(this FilterDefinition<T> filterDefinition)
        where T : IRemovableEntity
    {
        return Builders<T>.Filter.And(
            filterDefinition,
            Builders<T>.Filter.In(x => x.IsRemoved, NotTrueValues));
    }

    /// <summary>
    /// This is one shared array reused by every ExcludeRemoved call, so it must not be modified.
    /// </summary>
    private static readonly bool?[] NotTrueValues = [false, null];
}
