namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

/// <summary>
/// Values of BillingSubscription.Source: where a subscription came from.
/// </summary>
public static class BillingSubscriptionCreatedSource
{
    public const string Manual = "Manual";
}
