/*
 * Declares the workspace application operations. Eleven of them take the domain id first. The
 * lookups by API key and by internal API name take none, and neither does UpdateLastActivityDate.
 */
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Applications;

/// <summary>Workspace applications (API keys): lookup, lifecycle and last-activity tracking.</summary>
public interface IDomainApplicationService
{
    /// <summary>
    /// top defaults to 50; created is an optional filter.
    /// </summary>
    Task<DomainApplication[]> FindAll(string domainId, int top = 50, DateTime? created = null);
    Task<DomainApplication?> FindDomainApplicationByApiKey(string apiKey);
    Task<DomainApplication?> FindByToken(string domainId, string? token);
    Task<DomainApplication[]> FindForInternalApiByName(InternalApiName internalApiName);
    /// <summary>
    /// Unlike FindByKey, which may answer null, EnsureByKey always returns an application; both
    /// skip removed ones unless includeRemove is true.
    /// </summary>
    Task<DomainApplication> EnsureByKey(string domainId, string key, bool includeRemove = false);
    Task<DomainApplication?> FindByKey(string domainId, string key, bool includeRemove = false);
    Task<DomainApplication?> FindById(string domainId, string id);
    Task<DomainApplication[]> FindByIds(string domainId, string[] ids);
    Task Create(string domainId, DomainApplication createApplication);
    Task Update(string domainId, DomainApplication application);
    /// <summary>
    /// Recreate and RefreshToken both take a new expiry date and return the changed application;
    /// the modifying user may be null.
    /// </summary>
    Task<DomainApplication> Recreate(string domainId, string applicationKey, Users.Domain.User? modifyBy, DateTime expiredAt);
    Task<DomainApplication> RefreshToken(string domainId, string applicationKey, Users.Domain.User? modifyBy, DateTime expiredAt);
    Task Remove(string domainId, string applicationKey, string? removeBy, CancellationToken token = default);
    /// <summary>
    /// The only synchronous member: it returns nothing to await.
    /// </summary>
    void UpdateLastActivityDate(DomainApplication application);
}
