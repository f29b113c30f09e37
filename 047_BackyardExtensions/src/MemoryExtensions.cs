using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Backyard.Extensions
{
    /// <summary>
    /// <see cref="System.MemoryExtensions"/> extensions for span-based compositional string operations.
    /// </summary>
    public static class MemoryExtensions
    {
        /// <summary>
        /// Writes this span into the destination span with the first character converted to uppercase.
        /// </summary>
        /// <param name="source">The source span.</param>
        /// <param name="destination">The destination span, sized equal to the input span.</param>
        [OverloadResolutionPriority(2)]
        public static void Capitalize(this ReadOnlySpan<char> source, Span<char> destination)
        {
            // An empty source leaves the destination untouched, which also keeps destination[0]
            // from being indexed out of range.
            if (source.IsEmpty)
            {
                return;
            }

            // The destination must hold at least source.Length characters, or CopyTo throws.
            source.CopyTo(destination);
            // The invariant culture makes the result the same under every current culture.
            destination[0] = char.ToUpperInvariant(destination[0]);
        }

        /// <summary>
        /// Writes this span into the destination span with the first character converted to lowercase.
        /// </summary>
        /// <param name="source">The source span.</param>
        /// <param name="destination">The destination span, sized equal to the input span.</param>
        [OverloadResolutionPriority(2)]
        public static void Decapitalize(this ReadOnlySpan<char> source, Span<char> destination)
        {
            if (source.IsEmpty)
            {
                return;
            }

            source.CopyTo(destination);
            destination[0] = char.ToLowerInvariant(destination[0]);
        }

        /// <summary>
        /// Splits the characters of the span and writes the automatically separated output into the destination span.
        /// </summary>
        /// <param name="input">The input span.</param>
        /// <param name="partLength">The length of character spans between separations.</param>
        /// <param name="separator">The separator between each character span.</param>
        /// <param name="destination">The destination span.</param>
        /// <returns>The length of the separated output.</returns>
        internal static int Separate(
            this ReadOnlySpan<char> input,
            int partLength,
            ReadOnlySpan<char> separator,
            Span<char> destination)
        {
            // The input is copied unchanged when it is empty, the separator is empty, or the input
            // fits in one part. This check runs before the partLength validation, so an empty
            // input never throws.
            if (input.IsEmpty || separator.IsEmpty || partLength >= input.Length)
            {
                return CopyAt(input, destination);
            }

            ArgumentOutOfRangeException.ThrowIfNegativeOrZero(partLength);

            int destinationOffset = 0;

            // The comparison is strictly greater so a part that ends the input gets no separator
            // after it. For example, "abcdef" with partLength 3 and "-" gives "abc-def", not
            // "abc-def-".
            while (input.Length > partLength)
            {
                destinationOffset += CopyAt(input[..partLength], destination, destinationOffset);
                destinationOffset += CopyAt(separator, destination, destinationOffset);
                input = input[partLength..];
            }

            if (!input.IsEmpty)
            {
                destinationOffset += CopyAt(input, destination, destinationOffset);
            }

            return destinationOffset;
        }

        /// <summary>
        /// Writes the source span into the destination span at the offset.
        /// </summary>
        /// <param name="src">The source span.</param>
        /// <param name="dest">The destination span.</param>
        /// <param name="offset">The destination offset.</param>
        internal static int CopyAt(ReadOnlySpan<char> src, Span<char> dest, int offset = 0)
        {
            // The return value is the count written, so callers can add it to their running
            // offset.
            src.CopyTo(dest[offset..]);
            return src.Length;
        }
    }
}
