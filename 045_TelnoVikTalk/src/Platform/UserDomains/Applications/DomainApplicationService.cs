/*
 * Provides lookups and lifecycle operations for domain applications on top of a repository, and
 * leaves out soft-removed records unless the caller asks for them. Lookups by domain and token go
 * through a keyed in-memory cache. Each entry lives for one minute under a key built from the
 * domain and the token. UpdateLastActivityDate does not write to the database at once: it sets the
 * date on the cached instance and queues the id for a bulk updater. Create, update, recreate,
 * refresh and remove each persist first and then write a success audit event that carries the
 * application key.
 */
using Backyard.Data.Extensions;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Applications;

/// <summary>
/// The module registers this class as a singleton, so the cache and the bulk updater fields are
/// shared by every caller in the container.
/// </summary>
public class DomainApplicationService(
    IExtendedRepository<DomainApplication> repository,
    IAuditLogWriter auditLogWriter,
    [FromKeyedServices("DomainApplicationService")] ITalkInMemoryCache cache,
    ILogger<DomainApplicationService> logger)
    : IDomainApplicationService, IDisposable
{
    public void Dispose()
    {
        // The bulk updater is created by this class in a field initializer, so this class is also
        // responsible for disposing it.
        applicationLastActivityBulkUpdater.Dispose();
    }

    /// <summary>
    /// This is keyset paging from newest to oldest. Pass the Created value of the last item from
    /// one page to get the next, older page. Because the filter is a strict "&lt;", items with
    /// exactly that timestamp are skipped.
    /// </summary>
    public async Task<DomainApplication[]> FindAll(string domainId, int top = 50, DateTime? created = null)
    {
        var by = repository.GetAll()
                           .Where(x => x.DomainId == domainId && !x.IsRemoved);
        if (created.HasValue)
            by = by.Where(x => x.Created < created);

        return await by.OrderByDescending(x => x.Created)
                       .Take(top)
                       .ToArrayAsync();
    }

    public async Task<DomainApplication?> FindDomainApplicationByApiKey(string apiKey)
    {
        // This lookup is not limited to a domain, so it returns the first non-removed application
        // with that token in any domain.
        return await repository.GetAll()
                               .Where(x => x.Token == apiKey && !x.IsRemoved)
                               .FirstOrDefaultAsync();
    }

    public async Task<DomainApplication?> FindByToken(string domainId, string? token)
    {
        // The same domain and token always map to the same key that UpdateLastActivityDate writes
        // to, so both methods share one cached instance.
        var cacheKey = GetCacheKey(domainId, token!);
        return await cache.GetOrCreate(cacheKey, async t => await repository.GetAll()
                                                                            .Where(x => x.DomainId == domainId && x.Token == token && !x.IsRemoved)
                                                                            .FirstOrDefaultAsync(t), cacheApplicationPeriod);
    }

    public async Task<DomainApplication[]> FindForInternalApiByName(InternalApiName internalApiName)
    {
        // Expiry is checked against the clock when the query is built, so applications that expire
        // later still appear until that moment.
        return await repository.GetAll()
                               .Where(x => !x.IsRemoved
                                           && x.TargetApiType == TargetApiType.Internal
                                           && x.InternalApiName == internalApiName
                                           && x.ExpiredAt > DateTime.UtcNow)
                               .ToArrayAsync();
    }

    public async Task<DomainApplication> EnsureByKey(string domainId, string key, bool includeRemove = false)
    {
        var application = await FindByKey(domainId, key, includeRemove);

        // The Warning level and the structured message template go with the exception, so a
        // missing key is logged as a warning rather than as an error.
        if (application == null)
            throw new NotFoundException($"Не найден API ключ с key = {key}", LogLevel.Warning, "Не найден API ключ с key = {applicationKey}", key);

        return application;
    }

    public async Task<DomainApplication?> FindByKey(string domainId, string key, bool includeRemove = false)
    {
        // With includeRemove set to true, a soft-removed application with this key is also
        // matched. Otherwise only live applications are found.
        if (includeRemove)
            return await repository.GetAll()
                                   .Where(x => x.Key == key && x.DomainId == domainId)
                                   .FirstOrDefaultAsync();

        return await repository.GetAll()
                               .Where(x => x.Key == key && x.DomainId == domainId && !x.IsRemoved)
                               .FirstOrDefaultAsync();
    }

    public async Task<DomainApplication?> FindById(string domainId, string id)
    {
        return await repository.GetAll()
                               .Where(x => x.Id == id && x.DomainId == domainId && !x.IsRemoved)
                               .FirstOrDefaultAsync();
    }

    public async Task<DomainApplication[]> FindByIds(string domainId, string[] ids)
    {
        // An empty ids array returns an empty result, and ids that are not found are simply absent
        // from the result.
        return await repository.GetAll()
                               .Where(x => ids.Contains(x.Id) && x.DomainId == domainId && !x.IsRemoved)
                               .ToArrayAsync();
    }

    public async Task Create(string domainId, DomainApplication createApplication)
    {
        // The audit event is written only after AddAsync completes, so if the add fails, no event
        // is recorded.
        await repository.AddAsync(createApplication);

        WriteSuccessAuditEvent(domainId, AuditLogEventType.CreateApplication, createApplication);
    }

    public async Task Update(string domainId, DomainApplication application)
    {
        await repository.UpdateAsync(application);

        WriteSuccessAuditEvent(domainId, AuditLogEventType.UpdateApplication, application);
    }

    public async Task<DomainApplication> Recreate(string domainId, string applicationKey, Users.Domain.User? modifyBy, DateTime expiredAt)
    {
        // EnsureByKey excludes removed applications, so a removed key throws NotFoundException
        // before the entity is changed.
        var currentApplication = await EnsureByKey(domainId, applicationKey);
        // A null modifyBy passes a null id to the entity.
        currentApplication.RecreateToken(expiredAt, modifyBy?.Id);
        await repository.UpdateAsync(currentApplication);

        WriteSuccessAuditEvent(domainId, AuditLogEventType.RecreateApplicationToken, currentApplication);

        return currentApplication;
    }

    public async Task<DomainApplication> RefreshToken(string domainId, string applicationKey, Users.Domain.User? modifyBy, DateTime expiredAt)
    {
        var currentApplication = await EnsureByKey(domainId, applicationKey);
        currentApplication.RefreshToken(expiredAt, modifyBy?.Id);
        await repository.UpdateAsync(currentApplication);

        WriteSuccessAuditEvent(domainId, AuditLogEventType.RefreshApplicationToken, currentApplication);

        return currentApplication;
    }

    public async Task Remove(string domainId, string applicationKey, string? removeBy, CancellationToken token = default)
    {
        // Passing false means that removing an application that is already removed throws
        // NotFoundException. The removal itself is a flag set on the entity and saved with
        // UpdateAsync, not a delete.
        var deleteApplication = await EnsureByKey(domainId, applicationKey, false);
        deleteApplication.Remove(removeBy);
        await repository.UpdateAsync(deleteApplication, token);

        WriteSuccessAuditEvent(domainId, AuditLogEventType.RemoveApplication, deleteApplication);
    }

    public void UpdateLastActivityDate(DomainApplication application)
    {
        // Only the id is queued here. The actual database write of LastActivityDate happens later,
        // through the bulk updater.
        applicationLastActivityBulkUpdater.AddEntityIdToUpdate(application.Id);

        var cacheKey = GetCacheKey(application.DomainId, application.Token);
        application.LastActivityDate = DateTime.UtcNow;
        // Writing the changed instance back into the cache restarts its one-minute period, so the
        // next FindByToken for this domain and token returns it.
        cache.Set(cacheKey, application, cacheApplicationPeriod);
    }

    private string GetCacheKey(string domainId, string token)
    {
        // For example, domain "d1" and token "abc" give the key "application-token_d1_abc".
        return "application-token_" + domainId + "_" + token;
    }

    private void WriteSuccessAuditEvent(string domainId, AuditLogEventType auditLogEventType, DomainApplication createApplication)
    {
        // Only the application key goes into the event's user data.
        var eventParams = new WriteEventParams(auditLogEventType, domainId)
                          {
                              UserDataEvent = new Dictionary<string, object?>
                                              {
                                                  ["DomainApplicationKey"] = createApplication.Key,
                                              },
                          };
        auditLogWriter.WriteSuccessEvent(eventParams, logger);
    }

    private readonly TimeSpan cacheApplicationPeriod = TimeSpan.FromMinutes(1);
    private readonly ITalkInMemoryCache cache = cache;
    /// <summary>
    /// This initializer uses the primary-constructor parameters repository and logger. It passes
    /// LastActivityDate as the property to update and one minute as the period.
    /// </summary>
    private readonly EntityBulkUpdater<DomainApplication> applicationLastActivityBulkUpdater = new EntityBulkUpdater<DomainApplication>(repository, logger, null, c => c.LastActivityDate, TimeSpan.FromMinutes(1));
}
