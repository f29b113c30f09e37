/*
 * Response that holds the objects found by an object search.
 */
using System.Collections.Generic;

namespace Portal.DataModel.CerberusV2
{
    public class SearchObjectsResponse
    {
        public List<Object> Objects { get; set; }
    }
}
