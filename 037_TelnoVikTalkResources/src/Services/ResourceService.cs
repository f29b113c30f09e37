/*
 * Generic base for resource services over one entity type: subclasses supply the resource type and
 * the paged, per-user lookup, while key lookups are shared here. Both Get overloads query the
 * repository within a single domain and skip removed resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Backyard.Data;
using Backyard.Data.Extensions;

using MongoDB.Driver;

using TelnoVik.Talk.Common.Pagination;
using TelnoVik.Talk.Common.Pagination.HashEvaluator;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Resources.Entities;

namespace TelnoVik.Talk.Resources.Services
{
    public abstract class ResourceService<T> : IResourceService where T : Entities.Resource, IHasPrimaryKey<string>
    {
        protected ResourceService(IExtendedRepository<T> repository, IPaginationService<T> paginationService)
        {
            this.repository = repository;
            PaginationService = paginationService;
        }

        public abstract ResourceType ResourceType { get; }

        public async Task<IReadOnlyCollection<IResource>> Get(string domainId, IReadOnlyCollection<string> keys)
        {
            // An empty keys collection yields an empty list.
            var resources = await repository.GetAll().Where(x => x.DomainId == domainId && keys.Contains(x.Key) && !x.IsRemoved).ToListAsync();
            return resources;
        }

        public async Task<IResource> Get(string domainId, string key)
        {
            // Returns null when no resource in the domain matches the key without being removed.
            var resource = await repository.GetAll().FirstOrDefaultAsync(x => x.DomainId == domainId && x.Key == key && !x.IsRemoved);
            return resource;
        }

        public abstract Task<ProtectedPage<IResource>> GetAccessibleForUser(string domainId, IReadOnlyCollection<string> keys, string userId, int take, string pageTokenString, IHashEvaluator hashEvaluator);

        private readonly IExtendedRepository<T> repository;

        /// <summary>
        /// Protected so that subclasses can page their results; the repository itself stays
        /// private.
        /// </summary>
        protected readonly IPaginationService<T> PaginationService;
    }
}
