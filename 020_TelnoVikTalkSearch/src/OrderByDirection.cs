/*
 * Sort direction for the order field: ascending or descending.
 */
namespace TelnoVik.Talk.Search
{
    public enum OrderByDirection
    {
        Asc,
        Desc
    }
}
