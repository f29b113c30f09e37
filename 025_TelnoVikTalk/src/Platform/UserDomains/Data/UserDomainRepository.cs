/*
 * Stores UserDomain documents in MongoDB and stamps Modified with the current UTC time on each add
 * and update path before delegating to the base repository. Whole-entity writes set the property
 * on the item itself. Partial updates add Modified to the same update, except TryUpdateOne, which
 * writes it in a second call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using MongoDB.Driver;

using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Data;

public class UserDomainRepository : CoreExtendedRepository<UserDomain>, IUserDomainRepository
{
    public UserDomainRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<CoreMongoContext> configuration)
        : base(clientFactory, configuration)
    {
    }

    public async Task AddAsync(UserDomain item, CancellationToken cancellationToken = default)
    {
        item.Modified = DateTime.UtcNow;
        await base.AddAsync(item, cancellationToken);
    }

    public Task UpdateOne<T>(string userDomainId, IEnumerable<KeyValuePair<Expression<Func<UserDomain, T>>, T>> expressionsDict)
    {
        var filter = Builders<UserDomain>.Filter.Eq(x => x.Id, userDomainId);

        var update = Builders<UserDomain>.Update;
        // The caller's sets and the Modified set are combined into one update, so they apply
        // together. An empty expressionsDict changes only Modified, and a missing userDomainId
        // matches nothing.
        var updatesList = expressionsDict.Select(expression =>
                                                     update.Set(expression.Key, expression.Value)).ToList();
        updatesList.Add(update.Set(x => x.Modified, DateTime.UtcNow));
        return Entities.FindOneAndUpdateAsync(filter, update.Combine(updatesList));
    }

    public async Task UpdateOne(string userDomainId, Action<EntityUpdateBuilder<UserDomain>> configure)
    {
        // Wraps the caller's configuration so that every update built through it also sets
        // Modified.
        void Configure(EntityUpdateBuilder<UserDomain> updateBuilder)
        {
            updateBuilder.Set(x => x.Modified, DateTime.UtcNow);
            configure(updateBuilder);
        }

        await base.UpdateOne(userDomainId, Configure);
    }

    public override async Task UpdateAsync(UserDomain item, CancellationToken cancellationToken = default)
    {
        item.Modified = DateTime.UtcNow;
        await base.UpdateAsync(item, cancellationToken);
    }

    public new async Task<bool> TryUpdateOne<TField>(string id, Expression<Func<UserDomain, TField>> field, Func<TField> valueFactory, CancellationToken cancellationToken = default)
    {
        // Modified is written in a separate call, and only when the first update reports success.
        // The two writes are therefore not atomic, and the result is false if either one fails.
        var updated = await base.TryUpdateOne(id, field, valueFactory, cancellationToken);
        if (updated)
            updated = await base.TryUpdateOne(id, x => x.Modified, () => DateTime.UtcNow, cancellationToken);

        return updated;
    }
}
