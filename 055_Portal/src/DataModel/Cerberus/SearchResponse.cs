/*
 * Generic search result that holds the found items and a separate TotalCount.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class SearchResponse<T>
    {
        public IList<T> FoundItems { get; set; }

        public int TotalCount { get; set; }
    }
}
