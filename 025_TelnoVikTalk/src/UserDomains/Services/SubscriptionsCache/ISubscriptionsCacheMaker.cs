/*
 * Builds a domain's billing subscriptions cache, optionally with one subscription added or one
 * left out.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Subscriptions.Domain;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Services.SubscriptionsCache
{
    public interface ISubscriptionsCacheMaker
    {
        Task<BillingSubscriptionsCache> MakeAsync(string domainId, BillingSubscription includeSubscription = null,
                                                  BillingSubscription excludeSubscription = null);
    }
}
