/*
 * Finds the first occurrence of a string inside a StringBuilder, starting at startIndex and
 * optionally ignoring case, and returns its index or -1.
 */
using System;
using System.Text;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class StringBuilderExtensions
    {
        public static int IndexOf(this StringBuilder sb, string value, int startIndex, bool ignoreCase)
        {
            var lenValue          = value.Length;
            // lenSb is one past the last start position where value still fits: for a builder
            // holding "Hello" and the value "ll" it is 4, and the match is found at 2.
            var lenSb             = sb.Length - lenValue + 1;
            // The value is lowered once and each builder character as it is compared; an empty
            // value fails at checkedValue[0].
            var checkedValue      = ignoreCase ? value.ToLower() : value;
            Func<char, char, bool> valueEqualityFunc = ignoreCase
                                        ? (char x, char y) => char.ToLower(x) == y
                                        : (char x, char y) => x == y;

            for (var i = startIndex; i < lenSb; i++)
            {
                if (!valueEqualityFunc(sb[i], checkedValue[0]))
                    continue;

                int j;
                for (j = 1; j < lenValue && valueEqualityFunc(sb[i + j], checkedValue[j]); j++)
                {
                }

                if (j == lenValue)
                    return i;
            }

            return -1;
        }
    }
}
