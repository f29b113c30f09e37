/*
 * Saves a list of subscriptions one by one through AddOrReplace, awaiting each save before the
 * next. Each item gets its own Updated stamp and event, and results keep the input order. An
 * exception stops the loop, leaving earlier items saved.
 */
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Services;

public static class BillingSubscriptionsServiceExtensions
{
    public static async Task<List<BillingSubscription>> AddOrReplaceListAsync(this IBillingSubscriptionsService billingSubscriptionsService, List<BillingSubscription> subscriptions)
    {
        var result = new List<BillingSubscription>();
        foreach (var subscription in subscriptions)
        {
            var billingSubscription = await billingSubscriptionsService.AddOrReplace(subscription);
            result.Add(billingSubscription);
        }

        return result;
    }
}
