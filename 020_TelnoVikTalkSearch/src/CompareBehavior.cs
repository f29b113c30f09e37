/*
 * How a term matches a field: substring, prefix or whole value.
 */
namespace TelnoVik.Talk.Search
{
    public enum CompareBehavior
    {
        Contains,
        StartWith,
        Equal
    }
}
