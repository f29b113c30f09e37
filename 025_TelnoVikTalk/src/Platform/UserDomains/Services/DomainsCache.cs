/*
 * Caches domains and their public addresses by domain id in the in-memory cache for one minute,
 * loading misses through EnsureDomainById and EnsurePublicDomainAddress. The two lookups use
 * different key prefixes so a domain and its address never share an entry, and changes made in the
 * store may be seen here up to a minute late.
 */
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using Vostok.Commons.Time;

namespace TelnoVik.Talk.Platform.UserDomains.Services;

public sealed class DomainsCache : IDomainsCache
{
    public DomainsCache(
        IUserDomainsService userDomainsService,
        ITalkInMemoryCache cache
    )
    {
        _userDomainsService = userDomainsService;
        _cache = cache;
    }

    public async Task<UserDomain> Get(string domainId)
    {
        var cacheKey = $"domainsCache.domain.{domainId}";
        return await _cache.GetOrCreate(cacheKey, async _ => await _userDomainsService.EnsureDomainById(domainId, true), expiration: _cachePeriod);
    }

    public async Task<UserDomainAddress> GetAddress(string domainId)
    {
        var cacheKey = $"domainsCache.address.{domainId}";
        return await _cache.GetOrCreate(cacheKey, async _ => await _userDomainsService.EnsurePublicDomainAddress(domainId), expiration: _cachePeriod);
    }

    private readonly IUserDomainsService _userDomainsService;
    private readonly ITalkInMemoryCache _cache;
    private readonly TimeSpan _cachePeriod = 1.Minutes();
}
