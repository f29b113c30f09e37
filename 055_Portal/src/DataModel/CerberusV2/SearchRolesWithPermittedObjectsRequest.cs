/*
 * Builds a paged search for roles permitted on one or more objects within a service. Create puts
 * the objects into a HashSet, collapsing duplicates by the object type's equality. The builder
 * adds only paging, defaulting to take 100 and skip 0. Build hands the request a fresh list copied
 * from the set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.RequestBuilding;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class SearchRolesWithPermittedObjectsRequest : IServiceNameRequest, IPaginationRequest
    {
        [JsonConstructor]
        internal SearchRolesWithPermittedObjectsRequest(string service, List<Object> objects, int take, int skip)
        {
            Service = service;
            Objects = objects;
            Take = take;
            Skip = skip;
        }

        [JsonIgnoreIfNull]
        public string Service { get; }

        public List<Object> Objects { get; }

        [JsonIgnoreIfNull]
        public int Take { get; }

        [JsonIgnoreIfNull]
        public int Skip { get; }

        public static SearchRolesWithPermittedObjectsRequestBuilder Create(string service, Object @object)
        {
            return new SearchRolesWithPermittedObjectsRequestBuilder(service, new HashSet<Object> {@object});
        }

        public static SearchRolesWithPermittedObjectsRequestBuilder Create(string service, IEnumerable<Object> objects)
        {
            // A null sequence makes the HashSet constructor throw ArgumentNullException before any
            // builder exists.
            return new SearchRolesWithPermittedObjectsRequestBuilder(service, new HashSet<Object>(objects));
        }
    }

    public class SearchRolesWithPermittedObjectsRequestBuilder
    {
        private readonly string service;
        private readonly HashSet<Object> objects;
        private int take;
        private int skip;

        internal SearchRolesWithPermittedObjectsRequestBuilder(string service, HashSet<Object> objects)
        {
            this.service = service;
            this.objects = objects;
            this.take = 100;
            this.skip = 0;
        }

        public SearchRolesWithPermittedObjectsRequestBuilder WithPagination(int take, int skip = 0)
        {
            this.take = take;
            this.skip = skip;
            return this;
        }

        public SearchRolesWithPermittedObjectsRequest Build()
        {
            // The new list keeps the request's Objects independent of the builder's set. Its order
            // is the set's enumeration order.
            return new SearchRolesWithPermittedObjectsRequest(service, new List<Object>(objects), take, skip);
        }
    }
}
