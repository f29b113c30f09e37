/*
 * Case-insensitive string equality for hashed collections; it hashes the lowercased text so "ABC"
 * and "abc" get the same hash.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.LIT.DOM
{
    class IgnoreCaseComparer : IEqualityComparer<string>
    {
        public bool Equals(string? x, string? y)
        {
            return x.Equals(y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string? obj)
        {
            return obj.ToLower().GetHashCode();
        }
    }
}
