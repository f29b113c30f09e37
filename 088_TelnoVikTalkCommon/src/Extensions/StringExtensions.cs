/*
 * Small string predicates: ordinal case-insensitive equality, a non-empty check that counts
 * whitespace as a value, and detection of a character repeated back to back.
 */
using System;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class StringExtensions
    {
        public static bool EqualsIgnoreCase(this string str1, string str2)
        {
            return string.Equals(str1, str2, StringComparison.OrdinalIgnoreCase);
        }

        public static bool HasValue(this string? str)
        {
            return !string.IsNullOrEmpty(str);
        }

        public static bool ContainsAdjacentChar(this string? input, char character)
        {
            if (string.IsNullOrEmpty(input))
                return false;

            // Stops one short of the end so input[i + 1] stays in range; for example, "a..b" with
            // '.' returns true.
            for (var i = 0; i < input.Length - 1; i++)
            {
                if (input[i] == character && input[i + 1] == character)
                    return true;
            }

            return false;
        }
    }
}
