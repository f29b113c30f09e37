// Stand-in for Kontur.Utilities (not served by any registry): typed enum parsing.
using System;

namespace Kontur.Utilities
{
    public static class Enum<T>
    {
        /// <summary>Parses a name or number into T; on failure returns false and leaves result unchanged.</summary>
        public static bool TryParse(string value, ref T result, bool ignoreCase = false)
        {
            if (value == null || !typeof(T).IsEnum)
                return false;
            if (!Enum.TryParse(typeof(T), value, ignoreCase, out var parsed))
                return false;
            result = (T)parsed;
            return true;
        }
    }
}
