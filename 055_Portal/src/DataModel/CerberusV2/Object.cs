/*
 * Represents a path as an ordered array of non-empty segments, built by the validating
 * constructors, by FromString, which splits an escaped string through Unescape, or as the
 * segment-free Root. ToString escapes and joins the segments again, and equality and hashing
 * compare segments in order, so FromString(o.ToString()) equals o.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    [JsonConverter(typeof(ObjectJsonConverter))]
    public class Object : IEquatable<Object>
    {
        private readonly string[] segments;

        public Object(string segment, params string[] others)
        {
            if (string.IsNullOrEmpty(segment))
            {
                throw new ArgumentException("Первый сегмент не может быть пустым", nameof(segment));
            }

            // An explicit null for others counts as no extra segments: new Object("a", null) has
            // length 1.
            var length = 1 + (others?.Length ?? 0);
            segments = new string[length];

            segments[0] = segment;
            if (others == null)
            {
                return;
            }

            for (var i = 0; i < others.Length; i++)
            {
                if (string.IsNullOrEmpty(others[i]))
                {
                    // The number counts the first segment as 0, so an empty others[0] is reported
                    // as segment 1.
                    throw new ArgumentException($"Cегмент не может быть пустым. Номер сегмента '{i + 1}'", nameof(others));
                }

                segments[i + 1] = others[i];
            }
        }

        public Object(IEnumerable<string> segments)
        {
            this.segments = segments.ToArray();
            // An empty sequence passes this check and gives a segment-free object equal to Root.
            if (this.segments.Any(string.IsNullOrEmpty))
            {
                throw new ArgumentException("Должны отсутствовать пустые сегменты", nameof(segments));
            }
        }

        private Object()
        {
            segments = new string[] { };
        }

        public IReadOnlyList<string> Segments => segments;

        /// <summary>
        /// Unescape is lazy, so its format errors are thrown here when the constructor enumerates
        /// it; a null or empty name gives an object equal to Root.
        /// </summary>
        public static Object FromString(string objectName)
        {
            return new Object(Unescape(objectName));
        }

        public static Object Root { get; } = new Object();

        public override string ToString()
        {
            // Segments ["a/b", "c"] give "/a\/b/c"; Root gives "/".
            return @"/" + string.Join("/", segments.Select(Escape).ToArray());
        }

        public bool Equals(Object other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Segments.SequenceEqual(other.Segments);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Object) obj);
        }

        public override int GetHashCode()
        {
            // Folds segments in order, so Root hashes to 0 and reordered segments usually hash
            // differently.
            return segments.Aggregate(0, (current, segment) => 
                (current * 397) ^ segment.GetHashCode());
        }

        public static bool operator ==(Object left, Object right)
        {
            // object.Equals(left, right) treats two nulls as equal and one null as unequal before
            // calling the override.
            return Equals(left, right);
        }

        public static bool operator !=(Object left, Object right)
        {
            return !Equals(left, right);
        }

        internal static string Escape(string input)
        {
            // Backslashes are doubled before slashes are escaped; in the other order "a/b" would
            // end up as "a\\/b" instead of "a\/b".
            return input
                .Replace(@"\", @"\\")
                .Replace(@"/", @"\/");
        }

        /// <summary>
        /// Splits on unescaped slashes and drops empty pieces, so "/a//b/" yields "a" then "b"; as
        /// an iterator it runs only when enumerated.
        /// </summary>
        internal static IEnumerable<string> Unescape(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                yield break;
            }

            // Each input character adds at most one output character, so this buffer cannot
            // overflow.
            var output = new char[input.Length];
            var pointer = 0;
            var resultLength = 0;

            char NextInputChar()
            {
                if (pointer + 1 < input.Length)
                {
                    return input[pointer + 1];
                }

                return '\0';
            }

            while (pointer < input.Length)
            {
                var inputSymbol = input[pointer];
                switch (inputSymbol)
                {
                    case '/':
                        if (resultLength > 0)
                        {
                            yield return new string(output, 0, resultLength);
                        }
                        resultLength = 0;
                        break;

                    // A backslash must be followed by a backslash or slash; one at the end reads
                    // as '\0' from NextInputChar and throws, reporting pointer as the position.
                    case '\\':
                        var nextChar = NextInputChar();
                        switch (nextChar)
                        {
                            case '\\':
                            case '/':
                                output[resultLength] = nextChar;
                                resultLength++;
                                break;

                            default:
                                throw new ArgumentException(
                                    $"Недопустимая последовательность в имени объекта: после '\\' должны следовать '\\' или '/'. Переданное мия '{input}', позиция ошибки {pointer}");
                        }
                        pointer++;
                        break;

                    default:
                        output[resultLength++] = inputSymbol;
                        break;
                }

                pointer++;
            }

            if (resultLength > 0)
            {
                yield return new string(output, 0, resultLength);
            }
        }
    }
}
