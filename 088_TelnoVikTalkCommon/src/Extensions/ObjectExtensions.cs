/*
 * Applies a function only when a condition holds. Otherwise it returns the value unchanged, which
 * the T : TR constraint allows.
 */
namespace TelnoVik.Talk.Common.Extensions
{
    public static class ObjectExtensions
    {
        public static TR If<T, TR>(this T obj, bool condition, Func<T, TR> action) where T : TR
        {
            return condition ? action(obj) : obj;
        }
    }
}
