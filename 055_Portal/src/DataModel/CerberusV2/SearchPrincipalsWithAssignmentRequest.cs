/*
 * Builds paged searches for principals holding role assignments within a service. Callers start
 * from one of two static factories on the request: CreateWithRole for a concrete role, or
 * CreateForAnyAssignment, whose builder passes a null role. Each builder collects an optional
 * principal type and paging, starting at take 100 and skip 0. Build copies that state into an
 * immutable request. Its constructor is internal, so outside code goes through the factories.
 */
using Newtonsoft.Json;
using Portal.DataModel.RequestBuilding;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Builder for the any-assignment search. It keeps no role, so Build always passes null for it.
    /// </summary>
    public class SearchPrincipalsWithAnyAssignmentRequestBuilder
    {
        private readonly string service;
        private PrincipalType? principalType;
        private int take;
        private int skip;

        internal SearchPrincipalsWithAnyAssignmentRequestBuilder(string service)
        {
            this.service = service;
            this.take = 100;
            this.skip = 0;
        }

        /// <summary>
        /// A later call overwrites the type. Once a type is set, this builder cannot clear it back
        /// to null.
        /// </summary>
        public SearchPrincipalsWithAnyAssignmentRequestBuilder WithPrincipalType(PrincipalType type)
        {
            principalType = type;
            return this;
        }

        /// <summary>
        /// Replaces both paging values, and skip defaults to 0. For example, WithPagination(50,
        /// 100) followed by WithPagination(50) ends with take 50 and skip 0.
        /// </summary>
        public SearchPrincipalsWithAnyAssignmentRequestBuilder WithPagination(int take, int skip = 0)
        {
            this.take = take;
            this.skip = skip;
            return this;
        }

        /// <summary>
        /// Reads the builder's current fields without resetting them. Calling Build again after
        /// more With calls gives a second, independent request with the newer values.
        /// </summary>
        public SearchPrincipalsWithAssignmentRequest Build()
        {
            return new SearchPrincipalsWithAssignmentRequest(service, null, principalType, take, skip);
        }
    }

    public class SearchPrincipalsWithAssignmentRequest : IServiceNameRequest, IPaginationRequest
    {
        /// <summary>
        /// Marked as the JSON constructor so deserialization can fill the get-only properties
        /// through it.
        /// </summary>
        [JsonConstructor]
        internal SearchPrincipalsWithAssignmentRequest(string service, string role, PrincipalType? type, int take, int skip)
        {
            Service = service;
            Role = role;
            Type = type;
            Take = take;
            Skip = skip;
        }

        [JsonIgnoreIfNull]
        public string Service { get; }

        public string Role { get; }

        [JsonIgnoreIfNull]
        public PrincipalType? Type { get; }

        [JsonIgnoreIfNull]
        public int Take { get; }

        [JsonIgnoreIfNull]
        public int Skip { get; }

        public static SearchPrincipalsWithConcreteAssignmentRequestBuilder CreateWithRole(string service, string role)
        {
            return new SearchPrincipalsWithConcreteAssignmentRequestBuilder(service, role);
        }

        public static SearchPrincipalsWithAnyAssignmentRequestBuilder CreateForAnyAssignment(string service)
        {
            return new SearchPrincipalsWithAnyAssignmentRequestBuilder(service);
        }
    }

    /// <summary>
    /// Same shape as the any-assignment builder, but it keeps the role given to CreateWithRole and
    /// passes it into the request.
    /// </summary>
    public class SearchPrincipalsWithConcreteAssignmentRequestBuilder
    {
        private readonly string service;
        private readonly string role;
        private PrincipalType? principalType;
        private int take;
        private int skip;

        internal SearchPrincipalsWithConcreteAssignmentRequestBuilder(string service, string role)
        {
            this.service = service;
            this.role = role;
            this.take = 100;
            this.skip = 0;
        }

        public SearchPrincipalsWithConcreteAssignmentRequestBuilder WithPrincipalType(PrincipalType type)
        {
            principalType = type;
            return this;
        }

        public SearchPrincipalsWithConcreteAssignmentRequestBuilder WithPagination(int take, int skip = 0)
        {
            this.take = take;
            this.skip = skip;
            return this;
        }

        public SearchPrincipalsWithAssignmentRequest Build()
        {
            return new SearchPrincipalsWithAssignmentRequest(service, role, principalType, take, skip);
        }
    }
}
