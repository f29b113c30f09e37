/*
 * Source labels; nameof makes each value equal its own name, e.g. Manual is "Manual".
 */
namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public static class BillingSubscriptionSources
{
    public const string Manual = nameof(Manual);
    public const string Importer = nameof(Importer);
    public const string User = nameof(User);
}
