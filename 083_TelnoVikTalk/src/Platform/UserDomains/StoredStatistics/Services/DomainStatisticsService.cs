/*
 * Keeps named long counters per domain in MongoDB on top of IDomainStatisticsRepository. Increment
 * and decrement use the repository's atomic Inc and detect a missing counter by its null result:
 * increment then inserts a new document, decrement throws. Set is a single upsert, reading returns
 * at most one document, and removal deletes by the same pair. The injected repository is the only
 * state.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data;
using Backyard.Data.Extensions;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Data;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Domain;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Exceptions;

namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Services
{
    internal class DomainStatisticsService : IDomainStatisticsService
    {
        public DomainStatisticsService(IDomainStatisticsRepository statisticsRepository)
        {
            _statisticsRepository = statisticsRepository ?? throw new ArgumentNullException("statisticsRepository");
        }

        public async Task IncrementStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default)
        {
            var filter = Builders<Domain.DomainStatistics>.Filter.And(Builders<Domain.DomainStatistics>.Filter.Eq(x => x.DomainId, domainId), Builders<Domain.DomainStatistics>.Filter.Eq(x => x.Name, name));
            // A counter is matched by both DomainId and Name; null means nothing matched, so value
            // becomes the initial count: a first call with 5 inserts 5, a later call with 3 gives
            // 8.
            var statistics = await _statisticsRepository.IncrementStatisticsValue(filter, value, cancellationToken);
            if (statistics == null)
            {
                statistics = Domain.DomainStatistics.Create(domainId, name, value);
                await _statisticsRepository.AddAsync(statistics, cancellationToken);
            }
        }

        public async Task DecrementStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default)
        {
            var filter = Builders<Domain.DomainStatistics>.Filter.And(Builders<Domain.DomainStatistics>.Filter.Eq(x => x.DomainId, domainId), Builders<Domain.DomainStatistics>.Filter.Eq(x => x.Name, name));
            // Reuses the increment with the sign flipped, so value 2 adds -2; nothing keeps the
            // result at or above zero, so 1 minus 2 stores -1.
            var statistics = await _statisticsRepository.IncrementStatisticsValue(filter, -value, cancellationToken);
            if (statistics == null)
                throw new DomainStatisticsNotFoundException(domainId, name);
        }

        public async Task SetStatisticsValue(string domainId, string name, long value, CancellationToken cancellationToken = default)
        {
            var filter = Builders<Domain.DomainStatistics>.Filter.Eq(x => x.DomainId, domainId)
                                                         .Eq(x => x.Name, name);
            // SetOnInsert writes DomainId and Name only when the upsert creates a document, while
            // Set overwrites StatisticsValue either way, so one call creates or resets a counter.
            var update = Builders<Domain.DomainStatistics>.Update.SetOnInsert(x => x.DomainId, domainId)
                                               .SetOnInsert(x => x.Name, name)
                                               .Set(x => x.StatisticsValue, value);
            var options = new FindOneAndUpdateOptions<Domain.DomainStatistics>{IsUpsert = true};
            await _statisticsRepository.FindOneAndUpdate(filter, update, options: options, token: cancellationToken);
        }

        public async Task<DomainStatistics> GetDomainStatistics(string domainId, string name)
        {
            // Loads every match rather than one, so duplicates are noticed: two or more throw, and
            // none yields null from FirstOrDefault.
            var stats = await _statisticsRepository.GetAll()
                                                   .Where(x => (x.DomainId == domainId && x.Name == name))
                                                   .ToListAsync();
            if (stats.Count > 1)
                throw new DomainStatisticsTooManyFound(domainId, name);
            return stats.FirstOrDefault();
        }

        public async Task RemoveDomainStatistics(string domainId, string name)
        {
            // Nothing checks whether anything matched, so removing a missing counter does not
            // throw.
            await _statisticsRepository.DeleteAllAsync(x => x.DomainId == domainId && x.Name == name);
        }

        private readonly IDomainStatisticsRepository _statisticsRepository;
    }
}
