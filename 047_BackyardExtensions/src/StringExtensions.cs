using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Backyard.Extensions
{
    /// <summary>
    /// String extensions encapsulating the automatic creation of new string instances, unlike <see cref="MemoryExtensions"/>.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// An alternative lookup of plural exceptions where the key is the singular noun and the value is the plural noun.
        /// </summary>
        private static readonly Dictionary<string, string>.AlternateLookup<ReadOnlySpan<char>> PluralExceptions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "person", "people" },
            { "woman", "women" },
            { "man", "men" },
            { "child", "children" },
            { "tooth", "teeth" },
            { "foot", "feet" },
            { "mouse", "mice" },

            { "belief", "beliefs" },
            { "photo", "photos" },
            { "piano", "pianos" },

            { "goods", "goods" },
            { "customs", "customs" },
            { "series", "series" },
            { "aircraft", "aircraft" },

            { "roof", "roofs" }
        }.GetAlternateLookup<ReadOnlySpan<char>>();

        /// <summary>
        /// <see cref="SearchValues{T}"/> allowing for SIMD vectorization and quick search for the plural exception words.
        /// </summary>
        private static readonly SearchValues<string> PluralExceptionWords = SearchValues.Create(CollectionsMarshal.AsSpan(PluralExceptions.Dictionary.Keys.ToList()), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The maximum length of the plural exception words.
        /// </summary>
        private static readonly int PluralExceptionMaxLength = PluralExceptions.Dictionary.Keys.Max(x => x.Length);

        /// <summary>
        /// Returns this string with the first character converted to uppercase, and allocates a new string.
        /// </summary>
        /// <param name="source">The source string.</param>
        [OverloadResolutionPriority(1)]
        public static string Capitalize(this string source)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));

            // The same instance is returned with no allocation when the string is empty, starts
            // with whitespace, or already starts in uppercase.
            if (source.Length == 0 || char.IsWhiteSpace(source[0]) || char.IsUpper(source[0]))
            {
                return source;
            }

            // The new string has the same length as the source, which is the destination size
            // Capitalize needs.
            return string.Create(source.Length, source, static (chars, str) => str.AsSpan().Capitalize(chars));
        }

        /// <summary>
        /// Returns this string with the first character converted to lowercase, and allocates a new string.
        /// </summary>
        /// <param name="source">The source string.</param>
        [OverloadResolutionPriority(1)]
        public static string Decapitalize(this string source)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));

            if (source.Length == 0 || char.IsWhiteSpace(source[0]) || char.IsLower(source[0]))
            {
                return source;
            }

            return string.Create(source.Length, source, static (chars, str) => str.AsSpan().Decapitalize(chars));
        }

        /// <summary>
        /// Returns this noun in the plural form by applying English pluralization rules.
        /// </summary>
        /// <param name="source">The singular noun.</param>
        /// <returns>The pluralized noun.</returns>
        public static string Pluralize(this string source)
        {
            ArgumentNullException.ThrowIfNull(source);

            // Words shorter than three characters come back unchanged. This also guarantees that
            // source[^2] is valid in GetPluralEnding.
            if (source.Length < 3)
            {
                return source;
            }

            int firstPluralExceptionIndex;
            // Only the tail that is as long as the longest exception key can hold an exception
            // suffix. For "schoolchild" (11 characters, longest key "aircraft" with 8) the tail is
            // "oolchild".
            ReadOnlySpan<char> lastCharacters = (source.Length > PluralExceptionMaxLength) ? source.AsSpan()[^PluralExceptionMaxLength..] : source;

            // Every position from the earliest match in the tail is looked up, and the match must
            // run to the end of the word. "manager" matches "man" at 0, no lookup succeeds, and
            // the ending rules apply.
            string? plural = null;
            firstPluralExceptionIndex = -1;

            for (int i = lastCharacters.IndexOfAny(PluralExceptionWords); i >= 0 && i < lastCharacters.Length; i++)
            {
                if (PluralExceptions.TryGetValue(lastCharacters[i..], out plural))
                {
                    firstPluralExceptionIndex = i;
                    break;
                }
            }

            if (firstPluralExceptionIndex >= 0 && plural is not null)
            {
                // This is the number of characters kept before the matched word. For
                // "schoolchild": 11 - (8 - 3) = 6 ("school"), which gives "schoolchildren".
                int length = source.Length - (lastCharacters.Length - firstPluralExceptionIndex);

                return string.Create(length + plural.Length, (source, plural, length), static (chars, state) =>
                {
                    (string source, string plural, int length) = state;

                    source.AsSpan()[..length].CopyTo(chars);

                    // Only the case of the first letter of the matched word carries over.
                    // "SchoolChild" becomes "SchoolChildren".
                    if (char.IsUpper(source[length]))
                    {
                        plural.AsSpan().Capitalize(chars[length..]);
                    }
                    else
                    {
                        plural.CopyTo(chars[length..]);
                    }
                });
            }

            (string pluralForm, Index cutIndex) = GetPluralEnding(source.AsSpan());

            // The cut index counts from the end and becomes a count of characters kept. "city"
            // with ^1 keeps 3 ("cit") and appends "ies".
            int sourceLength = cutIndex.GetOffset(source.Length);

            return string.Create(sourceLength + pluralForm.Length, (source, pluralForm, sourceLength), static (chars, state) =>
            {
                (string source, string pluralForm, int length) = state;

                source.AsSpan()[..length].CopyTo(chars);
                pluralForm.CopyTo(chars[length..]);
            });
        }

        /// <summary>
        /// Returns the plural ending and the place to cut the singular form of a string.
        /// </summary>
        /// <param name="source">The string form.</param>
        private static (string PlularEnding, Index CutIndex) GetPluralEnding(ReadOnlySpan<char> source)
        {
            // The letter 'y' is not a vowel here. ToLower uses the current culture.
            static bool IsVowel(char ch) => char.ToLower(ch) is 'a' or 'e' or 'i' or 'o' or 'u';

            // A vowel before the 'o' takes "s" ("radio" becomes "radios"). Otherwise the ending is
            // "es" ("hero" becomes "heroes").
            if (source.EndsWith("o", StringComparison.OrdinalIgnoreCase))
            {
                return (IsVowel(source[^2]) ? "s" : "es", ^0);
            }

            if (source.EndsWith("sh", StringComparison.OrdinalIgnoreCase) ||
                source.EndsWith("ch", StringComparison.OrdinalIgnoreCase) ||
                source.EndsWith("ss", StringComparison.OrdinalIgnoreCase) ||
                source.EndsWith("s", StringComparison.OrdinalIgnoreCase) ||
                source.EndsWith("x", StringComparison.OrdinalIgnoreCase) ||
                source.EndsWith("z", StringComparison.OrdinalIgnoreCase))
            {
                return ("es", ^0);
            }

            // A consonant before the 'y' changes it to "ies". A vowel before it falls through to
            // "s" ("day" becomes "days").
            if (!IsVowel(source[^2]) && source.EndsWith("y", StringComparison.OrdinalIgnoreCase))
            {
                return ("ies", ^1);
            }

            // A final "f" becomes "ves" ("leaf" becomes "leaves"). Words such as "roof" and
            // "belief" avoid this rule through the exception table.
            if (source.EndsWith("f", StringComparison.OrdinalIgnoreCase))
            {
                return ("ves", ^1);
            }

            // A final "fe" drops both letters ("knife" becomes "knives").
            if (source.EndsWith("fe", StringComparison.OrdinalIgnoreCase))
            {
                return ("ves", ^2);
            }

            return ("s", ^0);
        }

        /// <summary>
        /// Returns this string separated by a separator at the specified character length by copying characters, and allocates a new string.
        /// </summary>
        /// <param name="str">The source string.</param>
        /// <param name="partLength">The length of characters between separations.</param>
        /// <param name="separator">The string separator inserted between every part length.</param>
        public static string Separate(this string str, int partLength, string separator)
        {
            ArgumentNullException.ThrowIfNull(str, nameof(str));
            ArgumentNullException.ThrowIfNull(separator, nameof(separator));

            // This returns before partLength is validated, so an empty string with any partLength
            // is returned as is.
            if (str.Length == 0 || separator.Length == 0 || partLength >= str.Length)
            {
                return str;
            }

            ArgumentOutOfRangeException.ThrowIfNegativeOrZero(partLength);

            // string.Create needs the exact length beforehand. "abcdefg" with 3 and "-" gives 7 +
            // 2 = 9 characters ("abc-def-g").
            return string.Create(
                GetSeparationOutputLength(str.Length, partLength, separator.Length),
                (str, partLength, separator),
                static (chars, state) => state.Item1.AsSpan().Separate(state.Item2, state.Item3.AsSpan(), chars));
        }

        /// <summary>
        /// Gets the separation output length based on an input length, separator length and part length.
        /// </summary>
        /// <param name="inputLength">The length of the input characters.</param>
        /// <param name="partLength">The length of character spans between separations.</param>
        /// <param name="separatorLength">The length of the separator between each character span.</param>
        internal static int GetSeparationOutputLength(int inputLength, int partLength, int separatorLength)
        {
            ArgumentOutOfRangeException.ThrowIfNegative(inputLength);
            ArgumentOutOfRangeException.ThrowIfNegative(partLength);
            ArgumentOutOfRangeException.ThrowIfNegativeOrZero(separatorLength);

            if (inputLength == 0)
            {
                return 0;
            }

            // A zero part length inserts no separators.
            if (partLength == 0)
            {
                return inputLength;
            }

            (int parts, int remainder) = Math.DivRem(inputLength, partLength);

            // When the length divides exactly, no separator follows the last part. 6 / 3 gives 2
            // parts and 1 separator, so 6 + 1 = 7.
            if (remainder == 0)
            {
                parts--;
            }

            return inputLength + (parts * separatorLength);
        }
    }
}
