/*
 * Stores BillingSubscription documents in MongoDB through the base MongoRepository. Lookups and
 * upserts are keyed by SubscriptionId.
 */
using TelnoVik.Talk.Billing.Subscriptions.Domain;

using Backyard.Data.MongoDb;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Backyard.Data.Extensions;

namespace TelnoVik.Talk.Billing.Subscriptions.Services
{
    internal class BillingSubscriptionsRepository : MongoRepository<BillingSubscription, MongoContext>, IBillingSubscriptionsRepository
    {
        public BillingSubscriptionsRepository(MongoContext db)
            : base(db)
        {
        }

        /// <summary>
        /// Replaces the document with the same SubscriptionId, or inserts it if none exists.
        /// ReturnDocument is not set, so the driver returns the document as it was before
        /// replacement, which is null on insert.
        /// </summary>
        public async Task<BillingSubscription> AddOrReplace(BillingSubscription subscription)
        {
            var filter = Builders<BillingSubscription>.Filter.Eq(x => x.SubscriptionId, subscription.SubscriptionId);

            var options = new FindOneAndReplaceOptions<BillingSubscription, BillingSubscription>
            {
                IsUpsert = true
            };

            return await Entities.FindOneAndReplaceAsync(filter, subscription, options);
        }

        public async Task<List<BillingSubscription>> FindByDomain(string domainId, bool validOnly = true)
        {
            var filter = Builders<BillingSubscription>.Filter.Eq(x => x.DomainId, domainId);

            // With validOnly, the query also requires the Active state and a window containing the
            // current time. Both bounds are inclusive and use one captured instant.
            if (validOnly)
            {
                var now = DateTime.UtcNow;
                filter &= Builders<BillingSubscription>.Filter.And
                (
                    Builders<BillingSubscription>.Filter.Lte(x => x.BeginDate, now),
                    Builders<BillingSubscription>.Filter.Gte(x => x.EndDate, now),
                    Builders<BillingSubscription>.Filter.Eq(x => x.State, BillingSubscriptionState.Active)
                );
            }

            return await (await Entities.FindAsync(filter))
                .ToListAsync();
        }

        /// <summary>
        /// Returns the first match in server order, or null if nothing matches.
        /// </summary>
        public async Task<BillingSubscription> FindBySubscriptionId(string subscriptionId)
        {
            return await GetAll().FirstOrDefaultAsync(s => s.SubscriptionId == subscriptionId);
        }
    }
}
