/*
 * Refreshes a domain's billing subscriptions cache when it is missing or past its expiry time. The
 * cache is rebuilt through the cache maker and set on the in-memory domain. Then only that one
 * field is sent to the repository, so both the caller's object and the stored record receive the
 * new value. The whole refresh runs inside a log context tagged with the domain id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.Platform.UserDomains.Data;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services.SubscriptionsCache;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers
{
    public class SubscriptionsCacheDomainEnricher : IDomainEnricher
    {
        public SubscriptionsCacheDomainEnricher(
            IUserDomainRepository domainRepository,
            ISubscriptionsCacheMaker subscriptionsCacheMaker,
            ILogger<SubscriptionsCacheDomainEnricher> logger)
        {
            _domainRepository = domainRepository;
            _subscriptionsCacheMaker = subscriptionsCacheMaker;
            _logger = logger;
        }

        public async Task EnrichAsync(UserDomain domain)
        {
            // The scope is disposed only after the awaited refresh finishes, so every log entry
            // written during it carries the domain id.
            using var logContextScope = LogContextScope.Create(("domainId", domain.Id));
            await UpdateSubscriptionsCacheIfNeededAsync(domain);
        }

        private async Task UpdateSubscriptionsCacheIfNeededAsync(UserDomain domain)
        {
            if (!NeedUpdateCache(domain))
                return;

            var subscriptionsCache = await _subscriptionsCacheMaker.MakeAsync(domain.Id);
            // When the maker returns null, the existing cache stays in memory and in storage, even
            // if it has expired.
            if (subscriptionsCache != null)
                await UpdateSubscriptionsCache(domain, subscriptionsCache);
        }

        private async Task UpdateSubscriptionsCache(UserDomain domain, BillingSubscriptionsCache subscriptionsCache)
        {
            _logger.LogInformation("Обновление кэша подписок domainId={domainId}", domain.Id);
            // This must run before the repository write, because the update reads its value back
            // from domain.SubscriptionsCache.
            domain.SetSubscriptionsCache(subscriptionsCache);
            await UpdateSubscriptionsCache(domain);
        }

        private async Task UpdateSubscriptionsCache(UserDomain domain)
        {
            // The single entry names only the SubscriptionsCache field as the value to update for
            // this domain id.
            var updateDefinitions = new KeyValuePair<System.Linq.Expressions.Expression<Func<UserDomain, object>>, object>[]
                {
                    new(x => x.SubscriptionsCache, domain.SubscriptionsCache)
                };
            await _domainRepository.UpdateOne(domain.Id, updateDefinitions);
        }

        private static bool NeedUpdateCache(UserDomain domain)
        {
            if (domain.SubscriptionsCache == null)
                return true;

            // Expiry is compared against UTC time, and a cache expiring exactly now still counts
            // as fresh.
            return domain.SubscriptionsCache.ExpiresAt < DateTime.UtcNow;
        }

        private readonly IUserDomainRepository _domainRepository;
        private readonly ISubscriptionsCacheMaker _subscriptionsCacheMaker;
        private readonly ILogger<SubscriptionsCacheDomainEnricher> _logger;
    }
}
