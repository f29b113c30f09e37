/*
 * Returns the federation domain addresses of a domain by asking the federations service. The
 * resulting array is kept in the in-memory cache for one minute per domain id, so repeated calls
 * within that period skip the service.
 */
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.Federations;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.AddressesAccessors;

public class FederationDomainExternalAddressesAccessor : IDomainExternalAddressesAccessor
{
    private readonly ITalkInMemoryCache _cache;
    private readonly IFederationsService _federationsService;
    private readonly TimeSpan _cachePeriod = TimeSpan.FromMinutes(1);

    public FederationDomainExternalAddressesAccessor(IFederationsService federationsService, ITalkInMemoryCache cache)
    {
        _federationsService = federationsService;
        _cache = cache;
    }

    public async Task<string[]> Get(string domainId)
    {
        // The key embeds the domain id, so each domain has its own cached entry.
        var key = $"federationAddresses.domainId.{domainId}";

        return await _cache.GetOrCreate(key,
            async _ =>
            {
                // Runs only on a cache miss and passes includeHasError: false to the service. Each
                // federation contributes one address to the array.
                var federations = await _federationsService.Get(domainId, includeHasError: false);
                return federations.Select(x => x.FederationDomainAddress).ToArray();
            },
            _cachePeriod);
    }
}
