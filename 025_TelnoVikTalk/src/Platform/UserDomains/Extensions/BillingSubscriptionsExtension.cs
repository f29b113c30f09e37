/*
 * Reports whether any subscription in the list is valid, marked as a trial and tied to the given
 * billing product.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class BillingSubscriptionsExtension
{
    public static bool HasActiveTrialSubscription(this List<BillingSubscription> billingSubscriptions, BillingProduct billingProduct)
    {
        // An empty list gives false, and the product match uses the == operator of BillingProduct.
        return billingSubscriptions.Any(s =>
                                            s.IsValid() &&
                                            s.IsTrial &&
                                            s.BillingProduct == billingProduct);
    }
}
