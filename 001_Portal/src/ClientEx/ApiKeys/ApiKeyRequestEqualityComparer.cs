/*
 * Compares ResolveKeyRequestV2 values by content rather than by reference: the ApiKey must match,
 * and Attributes and Claims must be equal element by element with ordinal string comparison.
 * GetHashCode is built from the same three fields.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Portal.ApiKeys;

namespace Portal.ClientEx.ApiKeys
{
    [NotNull]
    internal class ApiKeyRequestEqualityComparer : IEqualityComparer<ResolveKeyRequestV2>
    {
        public bool Equals(ResolveKeyRequestV2 x, ResolveKeyRequestV2 y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;

            if (x.ApiKey != y.ApiKey)
                return false;

            if (!ArraysSequenceEquals(x.Attributes, y.Attributes))
                return false;

            if (!ArraysSequenceEquals(x.Claims, y.Claims))
                return false;

            return true;
        }

        public int GetHashCode(ResolveKeyRequestV2 obj)
        {
            unchecked
            {
                // The weights 23, 29 and 31 give each field a different multiplier. Unchecked
                // arithmetic lets the sum wrap on overflow instead of throwing.
                return 17 +
                    23 * obj.ApiKey.GetHashCode() +
                    29 * GetArrayHashCode(obj.Claims) +
                    31 * GetArrayHashCode(obj.Attributes);
            }
        }

        private bool ArraysSequenceEquals(string[] x, string[] y)
        {
            // The same reference, which includes two null arrays, counts as equal; a null against
            // a non-null array does not.
            if (x == y)
                return true;
            if (x == null || y == null)
                return false;
            if (x.Length != y.Length)
                return false;

            for (var i = 0; i < x.Length; ++i)
            {
                if (!string.Equals(x[i], y[i], StringComparison.Ordinal))
                    return false;
            }

            return true;
        }

        private int GetArrayHashCode(string[] array)
        {
            if (array == null)
                return 0;
            unchecked
            {
                var hash = 17;
                // Each element multiplies the running hash by (33 + element hash), so element
                // order does not change the result. A null array gives 0 and an empty one gives
                // 17.
                foreach (var s in array)
                    hash *= 33 + s.GetHashCode();
                return hash;
            }
        }
    }
}
