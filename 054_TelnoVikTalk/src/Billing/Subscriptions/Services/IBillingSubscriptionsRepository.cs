/*
 * Persistence contract for billing subscriptions, looked up by domain or by subscription id.
 */
using TelnoVik.Talk.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Billing.Subscriptions.Services;

public interface IBillingSubscriptionsRepository
{
    Task<BillingSubscription> AddOrReplace(BillingSubscription subscription);
    /// <summary>
    /// validOnly defaults to true, so callers get valid subscriptions unless they ask otherwise.
    /// </summary>
    Task<List<BillingSubscription>?> FindByDomain(string domainId, bool validOnly = true);
    Task<BillingSubscription?> FindBySubscriptionId(string subscriptionId);
}
