/*
 * Items of one search, and TotalCount of all matches before paging.
 */
namespace TelnoVik.Talk.Search
{
    public class SearchResult<T>
    {
        public long TotalCount { get; init; }
        public T[] Items { get; init; } = [];
    }
}
