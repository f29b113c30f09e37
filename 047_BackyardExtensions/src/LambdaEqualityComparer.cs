using System.Collections.Generic;

namespace Backyard.Extensions
{
    /// <summary>
    /// Represents a reusable comparer that evaluates two instances of a type by a selector.
    /// </summary>
    /// <typeparam name="TElement">The type of the elements compared.</typeparam>
    /// <typeparam name="TKey">The type of the key compared.</typeparam>
    /// <param name="keySelector">The selector used to retrieve the compared key from instances.</param>
    public sealed class LambdaEqualityComparer<TElement, TKey>(System.Func<TElement, TKey> keySelector) : IEqualityComparer<TElement>
    {
        private readonly System.Func<TElement, TKey> _keySelector = keySelector;

        /// <summary>
        /// Gets a value indicating whether two instances are equal.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>
        /// true when instances are equal; otherwise, false.
        /// </returns>
        public bool Equals(TElement? x, TElement? y)
        {
            // A null element is passed to the selector as is, so the selector must accept null if
            // null elements are compared.
            TKey? left = _keySelector.Invoke(x!);
            TKey? right = _keySelector.Invoke(y!);

            // Two null keys count as equal. This matches GetHashCode, which hashes every null key
            // to 0.
            if (left is null && right is null)
            {
                return true;
            }

            if (left is null || right is null)
            {
                return false;
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Gets a hash code for the instance.
        /// </summary>
        /// <param name="obj">The instance for which the hash code is required.</param>
        /// <returns>A hash code value for the specified instance.</returns>
        public int GetHashCode(TElement obj)
        {
            TKey? key = _keySelector.Invoke(obj);

            // A null key hashes to 0 so that elements Equals treats as equal also get the same
            // hash code.
            return key?.GetHashCode() ?? 0;
        }
    }
}
