/*
 * Manages domain application records through an extended repository. The lookups leave out
 * soft-removed records. Create, Modify, Recreate, RefreshToken and Remove each save the entity and
 * then write a success audit event; all but Create first load the record by key and throw
 * DomainApplicationNotFoundException if it is absent. FindByToken keeps found applications in a
 * private in-memory cache for one minute, keyed by domain id and token. UpdateLastActivityDate
 * hands the id to a bulk updater and also refreshes the cached copy, so token lookups see the new
 * activity time at once. Dispose releases the bulk updater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Backyard.Data;
using Backyard.Data.Extensions;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.UserDomains.Applications.Configuration;
using TelnoVik.Talk.UserDomains.Applications.Domain;
using TelnoVik.Talk.UserDomains.Applications.Exceptions;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.UserDomains.Applications
{
    public class DomainApplicationService : IDomainApplicationService, IDisposable
    {
        private readonly IExtendedRepository<DomainApplication> _repository;
        private readonly EntityBulkUpdater<DomainApplication> _applicationLastActivityBulkUpdater;
        private readonly IAuditLogWriter _auditLogWriter;
        private readonly ILogger<DomainApplicationService> _logger;
        /// <summary>
        /// One minute, used as the lifetime of each cache entry and also passed as the period
        /// argument of the bulk updater.
        /// </summary>
        private readonly TimeSpan CacheApplicationPeriod = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Belongs to this instance; because the module registers the service as a singleton, every
        /// caller shares it.
        /// </summary>
        private readonly MemoryCache _cache = new MemoryCache(new MemoryCacheOptions());

        public DomainApplicationService(IExtendedRepository<DomainApplication> repository, IAuditLogWriter auditLogWriter, ILogger<DomainApplicationService> logger)
        {
            _repository = repository;
            _auditLogWriter = auditLogWriter;
            _logger = logger;
            // The updater is given the same repository and logger, a null third argument, a
            // selector for LastActivityDate and the one-minute period.
            _applicationLastActivityBulkUpdater = new EntityBulkUpdater<DomainApplication>(repository,
                _logger,
                null,
                c => c.LastActivityDate,
                CacheApplicationPeriod);
        }

        public void Dispose()
        {
            _applicationLastActivityBulkUpdater.Dispose();
        }

        /// <summary>
        /// Pages newest first: up to top non-removed applications of the domain. Passing the
        /// Created value of the last item as created gives the next page, because the filter is
        /// strictly earlier. For example, a page ending at 10:00 leads to a call with created =
        /// 10:00, which returns only older records.
        /// </summary>
        public async Task<DomainApplication[]> FindAll(string domainId, int top = 50, DateTime? created = null)
        {
            var query = _repository.GetAll().Where(x => x.DomainId == domainId && !x.IsRemoved);
            if (created.HasValue)
            {
                query = query.Where(x => x.Created < created);
            }
            return await query.OrderByDescending(x => x.Created).Take(top).ToArrayAsync();
        }

        /// <summary>
        /// Matches the token across all domains, reads the repository on every call and ignores the
        /// cache.
        /// </summary>
        public async Task<DomainApplication?> FindDomainApplicationByApiKey(string apiKey)
        {
            return await _repository.GetAll().Where(x => x.Token == apiKey && !x.IsRemoved).FirstOrDefaultAsync();
        }

        /// <summary>
        /// A cache hit returns the stored object as is, for up to one minute after it was last set,
        /// without reading the repository.
        /// </summary>
        public async Task<DomainApplication?> FindByToken(string domainId, string token)
        {
            var cacheKey = GetCacheKey(domainId, token);
            if (_cache.TryGetValue(cacheKey, out var value))
            {
                return value as DomainApplication;
            }

            var domainApplication = await _repository.GetAll().Where(x => x.DomainId == domainId && x.Token == token && !x.IsRemoved).FirstOrDefaultAsync();
            // Misses are not cached, so each lookup of an unknown token queries the repository
            // again.
            if (domainApplication == null)
            {
                return null;
            }
            _cache.Set(cacheKey, domainApplication, CacheApplicationPeriod);
            return domainApplication;
        }

        public async Task<DomainApplication[]> FindForInternalApiByName(InternalApiName internalApiName)
        {
            // Not scoped to a domain: returns every non-removed internal-target application with
            // this name whose ExpiredAt is later than the current UTC time.
            return await _repository.GetAll().Where(x => !x.IsRemoved && x.TargetApiType == TargetApiType.Internal && x.InternalApiName == internalApiName && x.ExpiredAt > DateTime.UtcNow)
                                              .ToArrayAsync();
        }

        /// <summary>
        /// Only when includeRemove is true are soft-removed records found. The mutating methods use
        /// the default, so a removed application makes them throw not found.
        /// </summary>
        public async Task<DomainApplication?> FindByKey(string domainId, string key, bool includeRemove = false)
        {
            if (includeRemove)
            {
                return await _repository.GetAll().Where(x => x.Key == key && x.DomainId == domainId).FirstOrDefaultAsync();
            }

            return await _repository.GetAll().Where(x => x.Key == key && x.DomainId == domainId && !x.IsRemoved).FirstOrDefaultAsync();
        }

        public async Task<DomainApplication?> FindById(string domainId, string id)
        {
            return await _repository.GetAll().Where(x => x.Id == id && x.DomainId == domainId && !x.IsRemoved).FirstOrDefaultAsync();
        }

        public async Task Create(string domainId, DomainApplication createApplication)
        {
            await _repository.AddAsync(createApplication);
            WriteSuccessAuditEvent(domainId, AuditLogEventType.DomainApplicationCreated, createApplication);
        }

        public async Task Modify(string domainId, DomainApplication modifyApplication)
        {
            // The key of the incoming object selects the stored record, and the key itself is
            // never changed.
            var currentApplication = await FindByKey(domainId, modifyApplication.Key);
            if (currentApplication == null)
            {
                throw new DomainApplicationNotFoundException();
            }

            // Only these fields are copied onto the stored entity; every other field of
            // modifyApplication is ignored.
            currentApplication.Modify(modifyApplication.Name, modifyApplication.Description, modifyApplication.Scopes, modifyApplication.ModifyBy, modifyApplication.ExpiredAt,
                modifyApplication.TargetApiType,
                modifyApplication.InternalApiName);

            await _repository.UpdateAsync(currentApplication);
            // The audit event takes the key from modifyApplication, which equals the stored key
            // because the lookup used it.
            WriteSuccessAuditEvent(domainId, AuditLogEventType.DomainApplicationModified, modifyApplication);
        }

        public async Task Recreate(string domainId, string applicationKey, User modifyBy, DateTime expiredAt)
        {
            var currentApplication = await FindByKey(domainId, applicationKey);
            if (currentApplication == null)
            {
                throw new DomainApplicationNotFoundException();
            }

            // The token change happens inside the entity; this method only loads the entity, saves
            // it and records the event.
            currentApplication.RecreateToken(expiredAt, modifyBy.Id);

            await _repository.UpdateAsync(currentApplication);
            WriteSuccessAuditEvent(domainId, AuditLogEventType.DomainApplicationTokenRecreated, currentApplication);
        }

        public async Task RefreshToken(string domainId, string applicationKey, User modifyBy, DateTime expiredAt)
        {
            var currentApplication = await FindByKey(domainId, applicationKey);
            if (currentApplication == null)
            {
                throw new DomainApplicationNotFoundException();
            }

            currentApplication.RefreshToken(expiredAt, modifyBy.Id);

            await _repository.UpdateAsync(currentApplication);
            WriteSuccessAuditEvent(domainId, AuditLogEventType.DomainApplicationTokenRefreshed, currentApplication);
        }

        public async Task Remove(string domainId, string applicationKey, User removeBy, CancellationToken token = default)
        {
            var deleteApplication = await FindByKey(domainId, applicationKey);
            if (deleteApplication == null)
            {
                throw new DomainApplicationNotFoundException();
            }

            // Soft removal: the record stays in the repository and is marked, and the IsRemoved
            // filters hide it from later lookups.
            deleteApplication.Remove(removeBy.Id);

            // Remove is the only method here that passes a cancellation token on to the
            // repository.
            await _repository.UpdateAsync(deleteApplication, token);
            WriteSuccessAuditEvent(domainId, AuditLogEventType.DomainApplicationRemoved, deleteApplication);
        }

        /// <summary>
        /// Does not write to the repository directly; the id is queued in the bulk updater.
        /// </summary>
        public void UpdateLastActivityDate(DomainApplication application)
        {
            _applicationLastActivityBulkUpdater.AddEntityIdToUpdate(application.Id);
            
            // The key is built from the application's own DomainId and Token, so this replaces any
            // entry FindByToken made, and the mutated object is cached for a fresh minute.
            var cacheKey = GetCacheKey(application.DomainId, application.Token);
            application.LastActivityDate = DateTime.UtcNow;
            _cache.Set(cacheKey, application, CacheApplicationPeriod);
        }

        private string GetCacheKey(string domainId, string token)
        {
            // For example, domain "d1" and token "t" give "application-token_d1_t".
            return $"application-token_{domainId}_{token}";
        }

        private void WriteSuccessAuditEvent(string domainId, AuditLogEventType auditLogEventType, DomainApplication createApplication)
        {
            // Only the application key goes into the event's user data.
            var userDataEvent = new Dictionary<string, object>() {["DomainApplicationKey"] = createApplication.Key};

            var writeEventParams = new WriteEventParams(auditLogEventType, domainId) {UserDataEvent = userDataEvent};
            _auditLogWriter.WriteSuccessEvent(writeEventParams, _logger);
        }
    }
}
