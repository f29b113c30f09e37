/*
 * Adds a query helper that applies a transformation only when the flag is true and otherwise
 * returns the query unchanged.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace TelnoVik.Talk.MongoDb.Extensions.Extensions;

public static class IQueryableExtensions
{
    public static IQueryable<T> If<T>(this IQueryable<T> obj, bool condition, Func<IQueryable<T>, IQueryable<T>> action)
    {
        return condition ? action(obj) : obj;
    }

    private static readonly bool?[] NotTrueValues = [false, null];
}
