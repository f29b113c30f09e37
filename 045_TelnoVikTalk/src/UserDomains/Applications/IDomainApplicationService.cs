/*
 * Declares the storage and lookup operations for domain applications. Most lookups and every
 * key-based mutation take a domainId, while FindDomainApplicationByApiKey and
 * FindForInternalApiByName search without one. FindAll takes a page size that defaults to 50 and
 * an optional created date. Recreate, RefreshToken and Remove take the acting User, and
 * UpdateLastActivityDate is the only synchronous member.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.UserDomains.Applications
{
    public interface IDomainApplicationService
    {
        Task<DomainApplication[]> FindAll(string domainId, int top = 50, DateTime? created = null);
        Task<DomainApplication> FindDomainApplicationByApiKey(string apiKey);
        Task<DomainApplication> FindByToken(string domainId, string token);
        Task<DomainApplication> FindByKey(string domainId, string key, bool includeRemove = false);
        Task<DomainApplication> FindById(string domainId, string id);
        Task Create(string domainId, DomainApplication createApplication);
        Task Modify(string domainId, DomainApplication modifyApplication);
        Task Recreate(string domainId, string applicationKey, User modifyBy, DateTime expiredAt);
        Task RefreshToken(string domainId, string applicationKey, User modifyBy, DateTime expiredAt);
        Task Remove(string domainId, string applicationKey, User removeBy, CancellationToken token = default);
        void UpdateLastActivityDate(DomainApplication application);

        Task<DomainApplication[]> FindForInternalApiByName(InternalApiName internalApiName);
    }
}
