/*
 * Returns the text after the first culture-invariant match of a. 'key=val' with '=' gives 'val',
 * and a missing or trailing match gives an empty string.
 */
using System;

namespace Kontur.FormsClassification.Tools
{
    public static class StringExtensions
    {
        public static string SubstringAfterFirstIndex(this string value, string a)
        {
            var position = value.IndexOf(a, StringComparison.InvariantCulture);
            if (position == -1)
                return "";

            var adjustedPosition = position + a.Length;
            if (adjustedPosition < value.Length)
                return value.Substring(adjustedPosition);
            return "";
        }
    }
}
