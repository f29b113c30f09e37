/*
 * Runs a search request and returns the matching items with their total count.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.Search
{
    public interface ISearchService<in TRequest, TResponseItem> where TRequest : SearchRequest
    {
        Task<SearchResult<TResponseItem>> Get(TRequest request);
    }
}
