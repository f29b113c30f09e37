/*
 * Mongo-backed repository for DomainStatistics that adds one atomic counter operation to the
 * inherited repository members; DomainStatisticsService uses it to change a stored value without
 * reading it first.
 */
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Data
{
    internal class DomainStatisticsRepository : ExtendedRepository<Domain.DomainStatistics>, IDomainStatisticsRepository
    {
        public DomainStatisticsRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }

        public Task<Domain.DomainStatistics> IncrementStatisticsValue(FilterDefinition<Domain.DomainStatistics> filter, long value, CancellationToken cancellationToken = default)
        {
            var update = Builders<Domain.DomainStatistics>.Update;
            // Inc adds value on the server, so a negative value subtracts, and at most one
            // matching document changes. With default options the driver returns the document as
            // it was before the update, or null when nothing matched.
            return Entities.FindOneAndUpdateAsync(filter, update.Inc(x => x.StatisticsValue, value), cancellationToken: cancellationToken);
        }
    }
}
