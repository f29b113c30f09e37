/*
 * Builds BillingSubscription objects, either from an authorization API subscription model or as a
 * trial for a domain.
 */
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Billing.Subscriptions.Services;

public interface IBillingSubscriptionMaker
{
    Task<BillingSubscription> Make(BillingProduct billingProduct, SubscriptionModel subscriptionModel, string source, string domainId);

    /// <summary>
    /// The trial's length comes from actualityPeriod, and billingAccount identifies whose account
    /// it belongs to.
    /// </summary>
    Task<BillingSubscription> MakeTrialSubscription(string domainId, string billingAccount, TimeSpan actualityPeriod, BillingProduct billingProduct);
}
