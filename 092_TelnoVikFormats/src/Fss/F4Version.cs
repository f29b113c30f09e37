/*
 * Turns dotted version strings into integer arrays and orders two such arrays numerically, part by
 * part. Parse keeps only non-empty parts and maps any part that is not an integer to 0, so "1..2"
 * gives [1, 2] and "1.x" gives [1, 0].
 */
using System;
using System.Linq;

namespace TelnoVik.Formats.Fss
{
    public static class F4Version
    {
        public static int[] Parse(string version)
        {
            return version.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => int.TryParse(x, out var result) ? result : 0)
                .ToArray();
        }

        /// <summary>
        /// Missing trailing parts count as zeros: [1, 2] equals [1, 2, 0] but is less than [1, 2,
        /// 1].
        /// </summary>
        public static int Compare(int[] a, int[] b)
        {
            var minLength = Math.Min(a.Length, b.Length);

            for (var i = 0; i < minLength; i++)
            {
                if (a[i] < b[i])
                    return -1;
                if (a[i] > b[i])
                    return 1;
            }

            if (a.Length < b.Length)
            {
                for (var i = minLength; i < b.Length; i++)
                {
                    if (b[i] != 0)
                        return -1;
                }
            }
            else if (a.Length > b.Length)
            {
                for (var i = minLength; i < a.Length; i++)
                {
                    if (a[i] != 0)
                        return 1;
                }
            }

            return 0;
        }
    }
}
