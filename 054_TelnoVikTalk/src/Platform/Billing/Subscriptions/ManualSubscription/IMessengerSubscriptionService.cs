/*
 * Declares asynchronous operations that set and remove manual messenger subscriptions within a
 * domain, always keyed by a domain id. Each single-item method has a batch form that takes a
 * read-only collection and returns a read-only collection of subscriptions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;


using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Services;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.ManualSubscription
{
    public interface IMessengerSubscriptionService
    {
        Task<BillingSubscription> SetManualSubscription(string domainId, MessengerSubscriptionModel subscriptionModel);

        Task<IReadOnlyCollection<BillingSubscription>> SetManualSubscriptions(string domainId, IReadOnlyCollection<MessengerSubscriptionModel> subscriptionModels);

        /// <summary>
        /// Removal is keyed by subscription id and still resolves to a subscription rather than a
        /// bare completion.
        /// </summary>
        Task<BillingSubscription> RemoveManualSubscription(string domainId, string subscriptionId);

        Task<IReadOnlyCollection<BillingSubscription>> RemoveManualSubscriptions(string domainId, IReadOnlyCollection<string> subscriptionIds);
    }
}
