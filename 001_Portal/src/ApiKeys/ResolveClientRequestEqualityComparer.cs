/*
 * Compares client resolution requests by Id and by ordinal Name equality, so the cache keys on
 * their values.
 */
using System.Collections.Generic;

namespace Portal.ApiKeys
{
    internal class ResolveClientRequestEqualityComparer : IEqualityComparer<ResolveClientRequest>
    {
        public bool Equals(ResolveClientRequest x, ResolveClientRequest y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            if (x.Id != y.Id)
            {
                return false;
            }

            if (!string.Equals(x.Name, y.Name))
            {
                return false;
            }
            
            return true;
        }

        public int GetHashCode(ResolveClientRequest obj)
        {
            unchecked
            {
                // If Name is null, the nullable expression is null and the hash falls back to 29
                // times Id's hash. Otherwise the hash is Name's hash times 23 plus 17, and Id is
                // not used.
                var hashCode = obj.Name?.GetHashCode() * 23 + 17;
                return hashCode ?? 29 * obj.Id.GetHashCode();
            }
        }
    }
}
