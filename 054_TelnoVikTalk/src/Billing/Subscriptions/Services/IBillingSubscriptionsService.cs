/*
 * Service-level access to billing subscriptions, with add-or-replace and the same lookups as the
 * repository.
 */
using TelnoVik.Talk.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Billing.Subscriptions.Services
{
    public interface IBillingSubscriptionsService
    {
        Task<BillingSubscription?> AddOrReplace(BillingSubscription subscription);
        /// <summary>
        /// Unlike the repository, validOnly has no default here, so each caller must choose it.
        /// </summary>
        Task<List<BillingSubscription>?> FindByDomain(string domainId, bool validOnly);
        Task<BillingSubscription?> FindBySubscriptionId(string subscriptionId);
    }
}
