/*
 * Declares storage for billing subscriptions on top of the extended repository, adding upsert,
 * lookups by domain, subscription id and product sets, and deletion by subscription id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Services
{
    public interface IBillingSubscriptionsRepository : IExtendedRepository<BillingSubscription>
    {
        Task<BillingSubscription> AddOrReplace(BillingSubscription subscription, bool returnNewDocument = false);

        /// <summary>
        /// Callers that omit validOnly pass true.
        /// </summary>
        Task<List<BillingSubscription>> FindByDomain(string domainId, bool validOnly = true);

        Task<BillingSubscription> FindBySubscriptionId(string subscriptionId);

        /// <summary>
        /// Returns an IQueryable instead of a Task, so callers can compose the query further before
        /// it runs.
        /// </summary>
        IQueryable<BillingSubscription> GetAllByProducts(HashSet<TalkProduct> talkProducts, HashSet<BillingProduct> billingProducts);

        Task DeleteBySubscriptionId(string subscriptionId);
    }
}
