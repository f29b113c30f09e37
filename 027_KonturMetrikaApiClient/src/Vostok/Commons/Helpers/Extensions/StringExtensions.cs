/*
 * String helpers: a hash that depends only on the characters, a case-insensitive ordinal
 * comparison, and splits that drop empty entries.
 */
namespace Vostok.Commons.Helpers.Extensions
{
	internal static class StringExtensions
	{
        /// <summary>
        /// A stable hashing function implementing the same interface as <see cref="string.GetHashCode()"/>.
        /// </summary>
        /// <param name="str">String for which to get the stable hash code.</param>
        /// <returns>A hash code for the current string.</returns>
		public static int GetStableHashCode(this string str)
		{
			unchecked
			{
				if (string.IsNullOrEmpty(str))
					return 0;

				// The hash is seeded with the length, and unchecked uint arithmetic lets every
				// shift and add wrap around.
				uint hash1 = (uint)str.Length;

				int offset = 0;
				int stringLength = str.Length;
				int odd = stringLength & 1;
				stringLength >>= 1;
				// Each pass mixes two characters, so "abc" takes one pass for "ab" and the
				// odd-length step for "c".
				for (; stringLength > 0; --stringLength)
				{
					hash1 += str[offset];
					uint xor = ((uint)str[offset + 1] << 11) ^ hash1;
					hash1 = (hash1 << 16) ^ xor;
					offset += 2;
					hash1 += hash1 >> 11;
				}

				if (odd == 1)
				{
					hash1 += str[offset];
					hash1 ^= hash1 << 11;
					hash1 += hash1 >> 17;
				}

				// The final shifts spread the bits across the whole word before the cast back to
				// int.
				hash1 ^= hash1 << 3;
				hash1 += hash1 >> 5;
				hash1 ^= hash1 << 4;
				hash1 += hash1 >> 17;
				hash1 ^= hash1 << 25;
				hash1 += hash1 >> 6;

				return (int)hash1;
			}
		}
        public static bool IgnoreCaseEquals(this string value, string other) =>
            string.Equals(value, other, System.StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Example: "a,,b".SplitRemovingEmpties(',') gives ["a", "b"].
        /// </summary>
        public static string[] SplitRemovingEmpties(
            this string input,
            params char[] separator) =>
            input.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);

        public static string[] SplitRemovingEmpties(
            this string input,
            params string[] separator) =>
            input.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
	}
}
