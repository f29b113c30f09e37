/*
 * Lazy LINQ helpers that wrap a sequence in CachedEnumerable, drop items while reporting them to a
 * callback, and filter only when a flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.Talk.Common.Data.Collections;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class EnumerableExtensions
    {
        public static CachedEnumerable<T> Cached<T>(this IEnumerable<T> enumerable)
        {
            return new CachedEnumerable<T>(enumerable);
        }

        public static IEnumerable<T> FilterOut<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate, Action<T> onFilterOut)
        {
            return enumerable.Where(
                x =>
                {
                    // Items the predicate matches are reported and dropped. The callback runs
                    // during enumeration, once per pass, so enumerating twice reports twice.
                    if (!predicate(x))
                        return true;
                    onFilterOut(x);
                    return false;
                });
        }

        public static IEnumerable<T> ConditionalWhere<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
        {
            return condition ? source.Where(predicate) : source;
        }
    }
}
