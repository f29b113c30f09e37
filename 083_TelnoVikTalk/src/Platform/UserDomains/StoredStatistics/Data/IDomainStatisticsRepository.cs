/*
 * Contract for the statistics repository: the generic repository operations plus one atomic
 * increment.
 */
using System.Threading;
using System.Threading.Tasks;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Data
{
    public interface IDomainStatisticsRepository : IExtendedRepository<Domain.DomainStatistics>
    {
        /// <summary>
        /// Returns null when no document matches the filter, which callers use to detect a missing
        /// counter.
        /// </summary>
        Task<Domain.DomainStatistics> IncrementStatisticsValue(FilterDefinition<Domain.DomainStatistics> filter, long value, CancellationToken cancellationToken = default);
    }
}
