/*
 * Contract for the statistics repository: the inherited base operations plus a single-document
 * $inc by filter, which DomainStatisticsService uses both to raise and to lower a counter.
 */
using System.Threading;
using System.Threading.Tasks;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.UserDomains.StoredStatistics.Domain;
using MongoDB.Driver;

namespace TelnoVik.Talk.UserDomains.StoredStatistics.Data;

public interface IDomainStatisticsRepository : IExtendedRepository<DomainStatistics>
{
    /// <summary>
    /// Increments domain statistics
    /// </summary>
    /// <returns>Statistics or null if not exist</returns>
    Task<DomainStatistics?> IncrementStatisticsValue(FilterDefinition<DomainStatistics> filter, long value, CancellationToken cancellationToken = default);
}
