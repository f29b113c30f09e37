/*
 * Two index requests: IndexAreaRequest takes a postal index, IndexRequest a code and house; both
 * inherit Version.
 */
namespace Portal.Addresses
{
    public class IndexAreaRequest : RequestWithVersion
    {
        public string Index { get; set; }
    }

    public class IndexRequest : RequestWithVersion
    {
        public string Code { get; set; }

        public string House { get; set; }
    }
}
