/*
 * Adds an item only when a condition holds, then returns the same list so calls can be chained.
 */
namespace TelnoVik.Talk.Common.Extensions
{
    public static class ListExtensions
    {
        public static IList<T> AddIf<T>(this IList<T> source, bool condition, T value)
        {
            if (condition)
                source.Add(value);
            return source;
        }
    }
}
