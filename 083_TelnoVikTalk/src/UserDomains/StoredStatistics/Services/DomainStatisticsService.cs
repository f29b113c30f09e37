/*
 * Keeps named counters per domain on top of the statistics repository. Increments and decrements
 * both use the repository's filtered $inc on DomainId and Name. An increment that matches nothing
 * inserts a new document holding the amount, while a decrement that matches nothing throws. Reads
 * fetch every match and accept at most one.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Backyard.Data.Extensions;
using TelnoVik.Talk.UserDomains.StoredStatistics.Data;
using TelnoVik.Talk.UserDomains.StoredStatistics.Domain;
using TelnoVik.Talk.UserDomains.StoredStatistics.Exceptions;
using MongoDB.Driver;
using static MongoDB.Driver.Builders<TelnoVik.Talk.UserDomains.StoredStatistics.Domain.DomainStatistics>;

namespace TelnoVik.Talk.UserDomains.StoredStatistics.Services;

internal class DomainStatisticsService : IDomainStatisticsService
{
    public DomainStatisticsService(IDomainStatisticsRepository statisticsRepository)
    {
        _statisticsRepository = statisticsRepository ?? throw new ArgumentNullException(nameof(statisticsRepository));
    }

    public async Task IncrementStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default)
    {
        var filter = Filter.And(Filter.Eq(x => x.DomainId, domainId), Filter.Eq(x => x.Name, name));
        var result = await _statisticsRepository.IncrementStatisticsValue(filter, value, cancellationToken);
        // Null means no document matched, so nothing was incremented; creating a document that
        // starts at value gives the same total, e.g. incrementing a missing counter by 5 stores 5.
        if (result == null)
        {
            result = DomainStatistics.Create(domainId, name, value);
            await _statisticsRepository.AddAsync(result, cancellationToken);
        }
    }

    public async Task DecrementStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default)
    {
        var filter = Filter.And(Filter.Eq(x => x.DomainId, domainId), Filter.Eq(x => x.Name, name));
        // Lowering reuses the increment with a negated amount, e.g. value 3 applies an $inc of -3.
        var result = await _statisticsRepository.IncrementStatisticsValue(filter, -value, cancellationToken);
        if (result == null)
        {
            throw new DomainStatisticsNotFoundException(domainId, name);
        }
    }

    public async Task<DomainStatistics?> GetDomainStatistics(string domainId, string name)
    {
        var items = await _statisticsRepository.GetAll().Where(x => x.DomainId == domainId && x.Name == name).ToArrayAsync();
        // Zero matches return null; two or more throw rather than choosing one.
        if (items.Length > 1)
            throw new DomainStatisticsTooManyFound(domainId, name);
        return items.FirstOrDefault();
    }

    private readonly IDomainStatisticsRepository _statisticsRepository;
}
