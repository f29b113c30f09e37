/*
 * Drops the first element of a string array. It returns a new array when there are one or more
 * elements, and returns the same empty array when given none.
 */
namespace TelnoVik.Talk.ConferenceTools.Extensions
{
    public static class StringArrayExtensions
    {
        public static string[] Shift(this string[] arr)
        {
            if (arr.Length > 1)
            {
                return Extensions.SubArray(arr, 1, arr.Length - 1);
            }
            else if (arr.Length == 1)
            {
                return System.Array.Empty<string>();
            }

            return arr;
        }
    }
}
