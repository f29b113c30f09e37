/*
 * Public contract for per-domain named counters, each identified by a domain id and a name;
 * adjusting methods take a cancellation token, reading and removing do not.
 */
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Services
{
    public interface IDomainStatisticsService
    {
        Task IncrementStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default);
        Task DecrementStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default);
        Task SetStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default);
        /// <summary>
        /// Resolves to null when no counter exists and throws when the pair is stored more than
        /// once.
        /// </summary>
        Task<DomainStatistics> GetDomainStatistics(string domainId, string name);
        Task RemoveDomainStatistics(string domainId, string name);
    }
}
