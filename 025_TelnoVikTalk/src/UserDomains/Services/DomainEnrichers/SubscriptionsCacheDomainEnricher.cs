/*
 * Rebuilds a domain's billing subscriptions cache when it is missing or expired. The subscriptions
 * cache maker builds the new cache, which is set on the domain object and then persisted by
 * updating only the SubscriptionsCache property through the repository. If the maker returns null,
 * neither the domain nor storage changes. The work runs inside a log scope carrying the domain id,
 * and the future-features hook does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

using JetBrains.Annotations;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.UserDomains.Data;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.UserDomains.Services.SubscriptionsCache;

namespace TelnoVik.Talk.UserDomains.Services.DomainEnrichers;

[UsedImplicitly]
public class SubscriptionsCacheDomainEnricher : IDomainEnricher
{
    public SubscriptionsCacheDomainEnricher(IUserDomainRepository domainRepository, ISubscriptionsCacheMaker subscriptionsCacheMaker, ILogger<SubscriptionsCacheDomainEnricher> logger)
    {
        this.domainRepository = domainRepository;
        this.subscriptionsCacheMaker = subscriptionsCacheMaker;
        this.logger = logger;
    }

    public async Task EnrichAsync(UserDomain domain)
    {
        // The scope is held until the method returns, so entries logged during the update carry
        // the domain id.
        using var _ = LogContextScope.Create(("domainId", domain.Id));

        await UpdateSubscriptionsCacheIfNeededAsync(domain);
    }

    public Task EnrichFutureFeatures(UserDomain domain, DomainFeatures resultFeatures)
    {
        return Task.CompletedTask;
    }

    private async Task UpdateSubscriptionsCacheIfNeededAsync(UserDomain domain)
    {
        if (!NeedUpdateCache(domain))
        {
            return;
        }

        var subscriptionsCache = await subscriptionsCacheMaker.MakeAsync(domain.Id);
        if (subscriptionsCache != null)
        {
            await UpdateSubscriptionsCache(domain, subscriptionsCache);
        }
    }

    private async Task UpdateSubscriptionsCache(UserDomain domain, BillingSubscriptionsCache subscriptionsCache)
    {
        logger.LogInformation("Обновление кэша подписок domainId={domainId}", domain.Id);
        // The domain is changed in memory first because the value sent to the repository is read
        // back from domain.SubscriptionsCache.
        domain.SetSubscriptionsCache(subscriptionsCache);
        await UpdateSubscriptionsCache(domain);
    }

    private async Task UpdateSubscriptionsCache(UserDomain domain)
    {
        // Passes a single property selector with its new value, so SubscriptionsCache is the only
        // property sent for update, keyed by domain id.
        await domainRepository.UpdatePropertiesAsync<object>(domain.Id, new[]
            {
                new KeyValuePair<Expression<Func<UserDomain, object>>, object>(d => d.SubscriptionsCache, domain.SubscriptionsCache)
            });
    }

    private static bool NeedUpdateCache(UserDomain domain)
    {
        // An ExpiresAt exactly equal to the current UTC time does not yet count as expired.
        return domain.SubscriptionsCache == null || domain.SubscriptionsCache.ExpiresAt < DateTime.UtcNow;
    }

    private readonly IUserDomainRepository domainRepository;
    private readonly ISubscriptionsCacheMaker subscriptionsCacheMaker;
    private readonly ILogger<SubscriptionsCacheDomainEnricher> logger;
}
