using System;
using System.Collections.Generic;
using System.Linq;

namespace Kontur.FormsClassification
{
    /// <summary> Extends enumerables.</summary>
    public static class EnumerableEx
    {
        /// <summary>
        /// Checks if sequence is empty.
        /// </summary>
        /// <typeparam name="T">Element type.</typeparam>
        public static bool IsEmpty<T>(this IEnumerable<T> sequence)
        {
            // Throws on a null sequence, from Any.
            return !sequence.Any();
        }

        /// <summary>
        /// Checks if sequence contains more than one element.
        /// </summary>
        /// <typeparam name="T">Element type.</typeparam>
        /// <exception cref="ArgumentNullException"></exception>
        /// <remarks>Performs as lazily as possible.</remarks>
        public static bool IsMultiple<T>(this IEnumerable<T> sequence)
        {
            if (sequence == null)
                throw new ArgumentNullException();

            // The Count of a collection answers without enumerating; otherwise at most two
            // elements are read.
            var collection = sequence as ICollection<T>;
            if (collection != null)
                return collection.Count > 1;

            using (var iterator = sequence.GetEnumerator())
                return iterator.MoveNext() && iterator.MoveNext();
        }
    }
}
