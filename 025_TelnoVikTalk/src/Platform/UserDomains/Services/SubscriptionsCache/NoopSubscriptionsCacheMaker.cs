/*
 * Implements ISubscriptionsCacheMaker without building anything: every call ignores its arguments
 * and returns an already completed task whose result is null.
 */
using System.Threading.Tasks;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.SubscriptionsCache
{
    public class NoopSubscriptionsCacheMaker : ISubscriptionsCacheMaker
    {
        public Task<BillingSubscriptionsCache?> MakeAsync(string domainId, BillingSubscription? includeSubscription = null, BillingSubscription? excludeSubscription = null)
        {
            return Task.FromResult<BillingSubscriptionsCache?>(null);
        }
    }
}
