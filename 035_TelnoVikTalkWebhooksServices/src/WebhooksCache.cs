/*
 * Looks up a domain's webhooks by DomainId in the repository when they are not already in the
 * in-memory cache. The result stays cached for one minute under a key built from the domain id, so
 * every caller for that domain shares one array until it expires.
 */
using MongoDB.Driver;

using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Webhooks.Models;

namespace TelnoVik.Talk.Webhooks.Services;

public sealed class WebhooksCache : IWebhooksCache
{
    public WebhooksCache(IExtendedRepository<Webhook> webhooks, ITalkInMemoryCache cache)
    {
        _webhooks = webhooks;
        _cache = cache;
    }

    /// <summary>
    /// The key holds the domain id alone, so one entry covers every event type; WebhooksSenderBase
    /// does the filtering by event type.
    /// </summary>
    public async Task<Webhook[]> GetDomainWebhooks(string domainId)
    {
        // A changed hook is served stale for up to one minute, as the domains cache does.
        return await _cache.GetOrCreate($"webhooksCache.domain.{domainId}",
                                        async _ => (await _webhooks.Find(Builders<Webhook>.Filter.Eq(x => x.DomainId, domainId))).ToArray(),
                                        expiration: TimeSpan.FromMinutes(1));
    }

    private readonly IExtendedRepository<Webhook> _webhooks;
    private readonly ITalkInMemoryCache _cache;
}
