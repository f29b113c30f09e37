/*
 * Declares building a BillingSubscriptionsCache for a domain id, optionally including one
 * subscription and excluding another; both default to null.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.SubscriptionsCache
{
    public interface ISubscriptionsCacheMaker
    {
        Task<BillingSubscriptionsCache> MakeAsync(string domainId, BillingSubscription includeSubscription = null, BillingSubscription excludeSubscription = null);
    }
}
