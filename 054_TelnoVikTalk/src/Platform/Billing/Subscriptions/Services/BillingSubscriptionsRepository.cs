/*
 * Stores and queries billing subscriptions in a MongoDB collection, matched by SubscriptionId for
 * writes. Upsert and delete build driver filters and run them on Entities. The domain lookup can
 * narrow results to subscriptions active at the current UTC time. Product selection composes LINQ
 * over the base queryable, and nothing runs until the caller executes it.
 */
using System.Linq.Expressions;

using Backyard.Data.Extensions;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Services;

internal class BillingSubscriptionsRepository : ExtendedRepository<BillingSubscription>, IBillingSubscriptionsRepository
{
    public BillingSubscriptionsRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
        : base(clientFactory, configuration)
    {
    }

    public async Task<BillingSubscription> AddOrReplace(BillingSubscription subscription, bool returnNewDocument = false)
    {
        var filter = Builders<BillingSubscription>.Filter.Eq(x => x.SubscriptionId, subscription.SubscriptionId);
        // With ReturnDocument.Before, an upsert that inserts a new document returns null, because
        // no earlier version existed.
        var options = new FindOneAndReplaceOptions<BillingSubscription>
                      {
                          IsUpsert = true,
                          ReturnDocument = returnNewDocument ? ReturnDocument.After : ReturnDocument.Before
                      };
        return await Entities.FindOneAndReplaceAsync(filter, subscription, options);
    }

    public async Task<List<BillingSubscription>> FindByDomain(string domainId, bool validOnly = true)
    {
        var filter = Builders<BillingSubscription>.Filter.Eq(x => x.DomainId, domainId);
        if (validOnly)
        {
            // Each bound is inclusive, so a subscription whose EndDate equals now still matches.
            var now = DateTime.UtcNow;
            filter &= Builders<BillingSubscription>.Filter.And(
                Builders<BillingSubscription>.Filter.Lte(x => x.BeginDate, now),
                Builders<BillingSubscription>.Filter.Gte(x => x.EndDate, now),
                Builders<BillingSubscription>.Filter.Eq(x => x.State, BillingSubscriptionState.Active));
        }

        // FindAsync returns a cursor, so the second await drains it into a list.
        return await (await Entities.FindAsync(filter)).ToListAsync();
    }

    public async Task<BillingSubscription?> FindBySubscriptionId(string subscriptionId)
    {
        return await GetAll().FirstOrDefaultAsync(s => s.SubscriptionId == subscriptionId);
    }

    public IQueryable<BillingSubscription> GetAllByProducts(HashSet<TalkProduct> talkProducts, HashSet<BillingProduct> billingProducts)
    {
        var query = base.GetAll();
        // A null or empty set adds no condition for that product kind. When the set is not empty,
        // subscriptions with no TalkProduct are excluded.
        if (talkProducts is {Count: > 0})
            query = query.Where(s => s.TalkProduct != null && talkProducts.Contains(s.TalkProduct.Value));

        if (billingProducts is {Count: > 0})
            query = query.Where(s => billingProducts.Contains(s.BillingProduct));
        return query;
    }

    public async Task DeleteBySubscriptionId(string subscriptionId)
    {
        var filter = Builders<BillingSubscription>.Filter.Eq(x => x.SubscriptionId, subscriptionId);
        // DeleteOneAsync removes at most one matching document and does nothing if none matches.
        await Entities.DeleteOneAsync(filter);
    }
}
