/*
 * Asynchronous lookups of a domain, and of its address, by domain id.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services
{
    public interface IDomainsCache
    {
        Task<UserDomain> Get(string domainId);

        Task<UserDomainAddress> GetAddress(string domainId);
    }
}
