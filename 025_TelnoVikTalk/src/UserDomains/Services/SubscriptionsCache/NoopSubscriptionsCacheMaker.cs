/*
 * Fulfils the cache maker contract by always returning null, which the subscriptions cache
 * enricher treats as nothing to update.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Subscriptions.Domain;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Services.SubscriptionsCache;

public class NoopSubscriptionsCacheMaker : ISubscriptionsCacheMaker
{
    public Task<BillingSubscriptionsCache?> MakeAsync(string domainId, BillingSubscription? includeSubscription = null, BillingSubscription? excludeSubscription = null)
    {
        return Task.FromResult<BillingSubscriptionsCache?>(null);
    }
}
