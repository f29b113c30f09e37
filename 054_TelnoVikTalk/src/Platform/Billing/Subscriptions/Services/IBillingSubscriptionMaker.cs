/*
 * Declares two asynchronous ways to build a subscription for a billing product, either from an
 * authorization client model with source and domain, or from explicit account, period and tariff
 * values.
 */
using System.Threading.Tasks;

using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Services
{
    public interface IBillingSubscriptionMaker
    {
        Task<BillingSubscription> Make(BillingProduct billingProduct, SubscriptionModel subscriptionModel, string source, string domainId);
        /// <summary>
        /// Unlike the model-based overload, every field arrives as its own argument, with the
        /// period given as begin and end dates.
        /// </summary>
        Task<BillingSubscription> Make(string domainId, string billingAccount,
                                       BillingProduct billingProduct,
                                       System.DateTime beginDate, System.DateTime endDate, string tariffNamedId);
    }
}
