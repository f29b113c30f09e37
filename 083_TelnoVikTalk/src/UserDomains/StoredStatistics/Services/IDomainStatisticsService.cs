/*
 * Public contract for named counters per domain: raise, lower or read one counter identified by
 * domain id and name. The read takes no cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using TelnoVik.Talk.UserDomains.StoredStatistics.Domain;

namespace TelnoVik.Talk.UserDomains.StoredStatistics.Services;

public interface IDomainStatisticsService
{
    Task IncrementStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default);
    Task DecrementStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default);
    Task<DomainStatistics?> GetDomainStatistics(string domainId, string name);
}
