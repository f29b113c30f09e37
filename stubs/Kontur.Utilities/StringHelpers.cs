// Stand-in for Kontur.Utilities (not served by any registry): the string helpers the Portal model calls.
using System;

namespace Kontur.Utilities
{
    public static class StringHelpers
    {
        public static bool IgnoreCaseEquals(string left, string right)
        {
            return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Splits at the first separator only: "a\tb\tc" gives ["a", "b\tc"]; no separator gives the whole string alone.</summary>
        public static string[] SplitOnFirst(this string value, char separator)
        {
            var index = value.IndexOf(separator);
            return index < 0 ? new[] { value } : new[] { value.Substring(0, index), value.Substring(index + 1) };
        }
    }
}
