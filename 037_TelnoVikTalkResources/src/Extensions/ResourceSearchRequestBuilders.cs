/*
 * Builds MongoDB filters from a search request, for the caller to combine into one query.
 */
using MongoDB.Driver;

using TelnoVik.Talk.Resources.Entities;

namespace TelnoVik.Talk.Resources.Extensions
{
    public static class ResourceSearchRequestBuilders
    {
        public static FilterDefinition<T> ApplyRemovedFilter<T>(this ResourceSearchRequest searchRequest)
            where T : Resource
        {
            // Removed resources are hidden unless IncludeRemoved is set; in that case the empty
            // filter matches everything.
            if (!searchRequest.IncludeRemoved)
                return Builders<T>.Filter.Where(w => !w.IsRemoved);

            return FilterDefinition<T>.Empty;
        }

        public static FilterDefinition<T> ApplyDomainFilter<T>(this ResourceSearchRequest searchRequest)
            where T : Resource
            => Builders<T>.Filter.Where(w => w.DomainId == searchRequest.DomainId);
    }
}
