/*
 * MongoDB repository for UserDomain that stamps Modified with UTC time on each write path it
 * defines. AddAsync and UpdateAsync set Modified on the entity and then delegate to the base
 * repository. UpdatePropertiesAsync sends one update that combines the caller's field sets with
 * the Modified stamp. UpdateField calls the base TryUpdateOne and writes Modified in a second call
 * only if the first reports a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;
using MongoDB.Driver;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Data
{
    public class UserDomainRepository : CoreExtendedRepository<UserDomain>, IUserDomainRepository
    {
        public UserDomainRepository(
            IMongoClientFactory clientFactory,
            IMongoDbContextConfiguration<CoreMongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }

        public async Task AddAsync(UserDomain item, CancellationToken cancellationToken = default)
        {
            item.Modified = DateTime.UtcNow;
            await base.AddAsync(item, cancellationToken);
        }

        public Task UpdatePropertiesAsync<T>(string userDomainId, IEnumerable<KeyValuePair<Expression<Func<UserDomain, T>>, T>> expressionsDict)
        {
            var filter = Builders<UserDomain>.Filter.Eq(x => x.Id, userDomainId);
            var update = Builders<UserDomain>.Update;
            // Each key/value pair becomes one $set. With empty input, only Modified is updated.
            var updates = expressionsDict.Select(expression => update.Set(expression.Key, expression.Value)).ToList();
            updates.Add(update.Set(x => x.Modified, DateTime.UtcNow));
            // The document is matched by Id. If none matches, nothing is written and no error is
            // raised.
            return Entities.FindOneAndUpdateAsync(filter, update.Combine(updates));
        }

        public async Task UpdateAsync(UserDomain item, CancellationToken cancellationToken = default)
        {
            item.Modified = DateTime.UtcNow;
            await base.UpdateAsync(item, cancellationToken);
        }

        public async Task<bool> UpdateField<TField>(
            string id,
            Expression<Func<UserDomain, TField>> field,
            Func<TField> valueFactory,
            CancellationToken cancellationToken = default)
        {
            // The two updates are separate, non-atomic calls. When the field changed, the value
            // returned is the result of the Modified update.
            var isChanged = await base.TryUpdateOne(id, field, valueFactory, cancellationToken);
            if (isChanged)
                isChanged = await base.TryUpdateOne(id, x => x.Modified, () => DateTime.UtcNow, cancellationToken);

            return isChanged;
        }
    }
}
