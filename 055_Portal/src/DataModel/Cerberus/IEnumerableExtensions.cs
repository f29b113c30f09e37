/*
 * Compares sequences with null handling: two nulls are equal and one null is unequal; otherwise
 * SequenceEqual compares items in order, so [1,2] and [2,1] differ.
 */
using System.Collections.Generic;
using System.Linq;

namespace Portal.DataModel.Cerberus
{
    public static class IEnumerableExtensions
    {
        public static bool IsEquivalentTo<T>(this IEnumerable<T> @this, IEnumerable<T> other)
        {
            if (@this == null) return other == null;
            if (other == null) return false;
            return @this.SequenceEqual(other);
        }
    }
}
