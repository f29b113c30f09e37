/*
 * Subscription states start at 1, so the default value 0 has no name.
 */
namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public enum BillingSubscriptionState
{
    Inactive = 1,
    Active = 2,
    Wait = 3
}
