/*
 * Repository for DomainStatistics documents. To the base repository it adds an in-place increment
 * of StatisticsValue on the first document that matches a filter supplied by the caller.
 */
using System.Threading;
using System.Threading.Tasks;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.UserDomains.StoredStatistics.Domain;
using MongoDB.Driver;

namespace TelnoVik.Talk.UserDomains.StoredStatistics.Data;

internal class DomainStatisticsRepository : ExtendedRepository<DomainStatistics>, IDomainStatisticsRepository
{
    public DomainStatisticsRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
        : base(clientFactory, configuration)
    {
    }

    /// <summary>
    /// Increments domain statistics
    /// </summary>
    /// <returns>Statistics or null if not exist</returns>
    public Task<DomainStatistics?> IncrementStatisticsValue(FilterDefinition<DomainStatistics> filter, long value, CancellationToken cancellationToken = default)
    {
        var update = Builders<DomainStatistics>.Update.Inc(x => x.StatisticsValue, value);
        // With default options ReturnDocument is Before, so the result holds the value from before
        // the increment. It is null when no document matched, which callers treat as "not yet
        // created".
        return Entities.FindOneAndUpdateAsync(filter, update, default, cancellationToken);
    }
}
