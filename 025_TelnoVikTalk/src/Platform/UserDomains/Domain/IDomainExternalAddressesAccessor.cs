/*
 * Asynchronously returns the external address strings of a domain, given its id.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public interface IDomainExternalAddressesAccessor
{
    Task<string[]> Get(string domainId);
}
