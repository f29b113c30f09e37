/*
 * Builds a paged search for principals permitted on a set of objects within a service, optionally
 * limited by principal type. Create puts one object or a sequence into a HashSet, which collapses
 * duplicates by the object type's equality. The builder gathers types in a second set. Build
 * copies both sets into fresh lists for the immutable request.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.RequestBuilding;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class SearchPrincipalsWithPermittedObjectsRequest : IServiceNameRequest, IPaginationRequest
    {
        [JsonConstructor]
        internal SearchPrincipalsWithPermittedObjectsRequest(string service, List<Object> objects,
            List<PrincipalType> types, int take, int skip)
        {
            Service = service;
            Objects = objects;
            PrincipalTypes = types;
            Take = take;
            Skip = skip;
        }

        [JsonIgnoreIfNull]
        public string Service { get; }

        public List<Object> Objects { get; }

        [JsonIgnoreIfNull]
        public List<PrincipalType> PrincipalTypes { get; }

        [JsonIgnoreIfNull]
        public int Take { get; }

        [JsonIgnoreIfNull]
        public int Skip { get; }

        public static SearchPrincipalsWithPermittedObjectsRequestBuilder Create(string service, Object @object)
        {
            // A single object still goes into a set, so both overloads hand the builder the same
            // shape.
            return new SearchPrincipalsWithPermittedObjectsRequestBuilder(service, new HashSet<Object> {@object});
        }

        public static SearchPrincipalsWithPermittedObjectsRequestBuilder Create(string service, IEnumerable<Object> objects)
        {
            // The sequence is enumerated once, here. A null sequence makes the HashSet constructor
            // throw ArgumentNullException.
            return new SearchPrincipalsWithPermittedObjectsRequestBuilder(service, new HashSet<Object>(objects));
        }
    }

    public class SearchPrincipalsWithPermittedObjectsRequestBuilder
    {
        private readonly string service;
        private readonly HashSet<Object> objects;
        /// <summary>
        /// Starts empty rather than null, so a request built without WithPrincipalType carries an
        /// empty type list.
        /// </summary>
        private readonly HashSet<PrincipalType> principalTypes = new HashSet<PrincipalType>();
        private int take;
        private int skip;

        internal SearchPrincipalsWithPermittedObjectsRequestBuilder(string service, HashSet<Object> objects)
        {
            this.service = service;
            this.objects = objects;
            this.take = 100;
            this.skip = 0;
        }

        public SearchPrincipalsWithPermittedObjectsRequestBuilder WithPrincipalType(PrincipalType type)
        {
            // Adding is cumulative and repeats are ignored. For example, adding type A, then a
            // sequence of A and B, leaves two types.
            principalTypes.Add(type);
            return this;
        }

        public SearchPrincipalsWithPermittedObjectsRequestBuilder WithPrincipalType(IEnumerable<PrincipalType> types)
        {
            // Adds each type in turn. A null sequence fails in foreach.
            foreach (var type in types)
                principalTypes.Add(type);

            return this;
        }

        public SearchPrincipalsWithPermittedObjectsRequestBuilder WithPagination(int take, int skip = 0)
        {
            this.take = take;
            this.skip = skip;
            return this;
        }

        public SearchPrincipalsWithPermittedObjectsRequest Build()
        {
            // Fresh lists keep later builder calls from changing a request already built. Their
            // order is the sets' enumeration order, which need not match call order.
            return new SearchPrincipalsWithPermittedObjectsRequest(service, new List<Object>(objects),
                                                                   new List<PrincipalType>(principalTypes), take, skip);
        }
    }
}
