/*
 * Request for the children of one object within a service, optionally narrowed by a child prefix.
 * Paging defaults to 20 items from offset 0.
 */
namespace Portal.DataModel.CerberusV2
{
    public class SearchChildrenRequest : IServiceNameRequest, IPaginationRequest
    {
        public SearchChildrenRequest(string service, Object @object, string childPrefix = null)
        {
            Service = service;
            Object = @object;
            ChildPrefix = childPrefix;
        }

        public string Service { get; }
        public Object Object { get; }
        public string ChildPrefix { get; }
        public int Take { get; set; } = 20;
        public int Skip { get; set; }
    }
}
