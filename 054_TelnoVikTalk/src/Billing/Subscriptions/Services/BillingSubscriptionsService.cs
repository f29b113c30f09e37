/*
 * Forwards each call unchanged to the subscriptions repository and adds no logic of its own. Here
 * FindByDomain needs validOnly passed explicitly, while the repository defaults it to true.
 */
using TelnoVik.Talk.Billing.Subscriptions.Domain;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Billing.Subscriptions.Services
{
    internal class BillingSubscriptionsService : IBillingSubscriptionsService
    {
        public BillingSubscriptionsService(IBillingSubscriptionsRepository subscriptionRepository)
        {
            _subscriptionRepository = subscriptionRepository;
        }

        /// <summary>
        /// The repository's result is passed through as it is, including any null it returns.
        /// </summary>
        public async Task<BillingSubscription> AddOrReplace(BillingSubscription subscription)
        {
            return await _subscriptionRepository.AddOrReplace(subscription);
        }

        public async Task<List<BillingSubscription>> FindByDomain(string domainId, bool validOnly)
        {
            return await _subscriptionRepository.FindByDomain(domainId, validOnly);
        }

        public async Task<BillingSubscription> FindBySubscriptionId(string subscriptionId)
        {
            return await _subscriptionRepository.FindBySubscriptionId(subscriptionId);
        }

        private readonly IBillingSubscriptionsRepository _subscriptionRepository;
    }
}
