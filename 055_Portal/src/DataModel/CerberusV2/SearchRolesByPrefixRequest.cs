/*
 * Paged request for roles matching a prefix within a service. Its constructor is internal, so
 * outside code builds it through Create and the builder. The builder starts at take 20 and skip 0,
 * unlike the 100 used by the principal search builders.
 */
namespace Portal.DataModel.CerberusV2
{
    public class SearchRolesByPrefixRequest : Portal.DataModel.Cerberus.ServiceNameRequest, IPaginationRequest
    {
        internal SearchRolesByPrefixRequest(string service, string prefix, int take, int skip)
        {
            this.Service = service;
            this.Prefix = prefix;
            this.Take = take;
            this.Skip = skip;
        }

        public string Service { get; }

        public string Prefix { get; }

        public int Take { get; }

        public int Skip { get; }

        public static SearchRolesByPrefixRequestBuilder Create(string service, string prefix)
        {
            return new SearchRolesByPrefixRequestBuilder(service, prefix);
        }
    }

    public class SearchRolesByPrefixRequestBuilder
    {
        private readonly string service;

        private readonly string prefix;

        private int skip;

        private int take;

        internal SearchRolesByPrefixRequestBuilder(string service, string prefix)
        {
            this.service = service;
            this.prefix = prefix;
            this.skip = 0;
            this.take = 20;
        }

        /// <summary>
        /// Sets both values together. Omitting skip resets it to 0, even if an earlier call set it.
        /// </summary>
        public SearchRolesByPrefixRequestBuilder WithPagination(int take, int skip = 0)
        {
            this.take = take;
            this.skip = skip;
            return this;
        }

        /// <summary>
        /// Copies the current values into a new request. The builder can be changed and built
        /// again.
        /// </summary>
        public SearchRolesByPrefixRequest Build()
        {
            return new SearchRolesByPrefixRequest(this.service, this.prefix, this.take, this.skip);
        }
    }
}
