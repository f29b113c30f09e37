/*
 * Applies partial updates to User documents. UpdatePropertiesAsync turns each expression and value
 * pair into a set operation and applies them together to the document whose Id matches, in one
 * FindOneAndUpdate call. The CoreExtendedRepository base provides the collection and the
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Data
{
    internal class UsersRepository : CoreExtendedRepository<User>, IUsersRepository
    {
        public UsersRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<CoreMongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }

        /// <summary>
        /// All pairs share one value type T, so fields of different types need separate calls. A
        /// null expressionsDict throws when Select runs, and the returned task discards the found
        /// document.
        /// </summary>
        public Task UpdatePropertiesAsync<T>(
            string userId,
            IEnumerable<KeyValuePair<Expression<Func<User, T>>, T>> expressionsDict)
        {
            // An unmatched userId updates nothing and raises no error.
            var filter = Builders<User>.Filter.Eq(x => x.Id, userId);
            var update = Builders<User>.Update;
            var updateDefinitions = expressionsDict
                .Select(
                    expression =>
                    {
                        return update.Set(expression.Key, expression.Value);
                    }).ToList();

            if (updateDefinitions.Count == 0)
            {
                return Task.CompletedTask;
            }

            // Combining the sets sends one round trip; with no pairs nothing is sent.
            return Entities.FindOneAndUpdateAsync(
                filter,
                update.Combine(updateDefinitions));
        }
    }
}
