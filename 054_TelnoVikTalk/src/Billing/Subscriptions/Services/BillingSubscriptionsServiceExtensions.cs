/*
 * Upserts a list of subscriptions one at a time through the service and collects the results in
 * input order.
 */
using TelnoVik.Talk.Billing.Subscriptions.Domain;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Billing.Subscriptions.Services
{
    public static class BillingSubscriptionsServiceExtensions
    {
        public static async Task<List<BillingSubscription>> AddOrReplaceListAsync(this IBillingSubscriptionsService billingSubscriptionsService, List<BillingSubscription> subscriptions)
        {
            var result = new List<BillingSubscription>();
            // Each call is awaited in turn, so a failure stops the loop while earlier upserts stay
            // written.
            foreach (var subscription in subscriptions)
            {
                var value = await billingSubscriptionsService.AddOrReplace(subscription);
                result.Add(value);
            }
            return result;
        }
    }
}
