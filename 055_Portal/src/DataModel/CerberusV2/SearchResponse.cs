/*
 * Generic search result holding the items found and a total count reported alongside them.
 */
using System.Collections.Generic;

namespace Portal.DataModel.CerberusV2
{
    public class SearchResponse<T>
    {
        public IList<T> FoundItems { get; set; }
        public int TotalCount { get; set; }
    }
}
