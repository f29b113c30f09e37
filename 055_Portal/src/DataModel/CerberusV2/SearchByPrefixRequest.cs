/*
 * Request for objects matching a prefix within a service. It has an optional hierarchy level and
 * paging that starts at take 20 and skip 0.
 */
namespace Portal.DataModel.CerberusV2
{
    public class SearchByPrefixRequest : IServiceNameRequest
    {
        public SearchByPrefixRequest(string service, Object prefix)
        {
            Service = service;
            Prefix = prefix;
        }

        public string Service { get; }
        public Object Prefix { get; }
        public int? HierarchyLevel { get; set; }
        public int Take { get; set; } = 20;
        public int Skip { get; set; }
    }
}
