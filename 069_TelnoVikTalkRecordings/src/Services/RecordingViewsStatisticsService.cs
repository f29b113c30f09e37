/*
 * Counts views of a recording per domain, both total views and unique viewers, and reads these
 * counters back for a set of recordings. IncrementAsync first tries to store a viewer mark for the
 * domain, recording and viewer key. The boolean result of that attempt decides whether the
 * unique-viewer counter is raised along with the total. A single upsert then updates one
 * statistics document per domain and recording pair. GetByKeysAsync fetches those documents and
 * maps them by recording key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data.Extensions;
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Recordings.Domain;
using MongoDB.Driver;

namespace TelnoVik.Talk.Recordings.Services
{
    internal class RecordingViewsStatisticsService : IRecordingViewsStatisticsService
    {
        public RecordingViewsStatisticsService(
            IExtendedRepository<RecordingViewsStatistics> repository,
            IExtendedRepository<RecordingViewerMark> viewerMarkRepository)
        {
            _repository = repository;
            _viewerMarkRepository = viewerMarkRepository;
        }

        public async Task IncrementAsync(string domainId, string recordingKey, Actor actor, string fullAnonymousId, CancellationToken cancellationToken = default)
        {
            // Anonymous web viewers are identified by fullAnonymousId rather than actor.Id, so
            // each anonymous session counts as its own viewer.
            var actorKey = actor.Type == ActorType.AnonymousWeb ? fullAnonymousId : actor.Id;
            var isFirstViewForViewer = await _viewerMarkRepository.TryAdd(RecordingViewerMark.Create(domainId, recordingKey, actorKey), cancellationToken);

            var filter = Builders<RecordingViewsStatistics>.Filter.And(
                Builders<RecordingViewsStatistics>.Filter.Eq(x => x.DomainId, domainId),
                Builders<RecordingViewsStatistics>.Filter.Eq(x => x.RecordingKey, recordingKey));

            // SetOnInsert fills DomainId and RecordingKey only when the upsert creates the
            // document. Inc on a missing field starts from zero, so the first view of a new
            // recording yields ViewsCount 1 and UniqueViewersCount 1.
            var update = Builders<RecordingViewsStatistics>.Update
                                                           .SetOnInsert(x => x.DomainId, domainId)
                                                           .SetOnInsert(x => x.RecordingKey, recordingKey)
                                                           .Inc(x => x.ViewsCount, 1);
            // The unique-viewer counter is raised only when TryAdd reported true. A repeat view by
            // the same viewer key increments ViewsCount alone.
            if (isFirstViewForViewer)
                update = update.Inc(x => x.UniqueViewersCount, 1);

            // IsUpsert creates the statistics document when no document matches the domain and
            // recording filter.
            await _repository.FindOneAndUpdate(
                filter,
                update,
                options: new FindOneAndUpdateOptions<RecordingViewsStatistics> {IsUpsert = true},
                cancellationToken: cancellationToken);
        }

        public async Task<IReadOnlyDictionary<string, RecordingViewsStatistics>> GetByKeysAsync(string domainId, IReadOnlyCollection<string> recordingKeys, CancellationToken cancellationToken = default)
        {
            // An empty key set returns an empty dictionary without querying the repository.
            if (recordingKeys.Count == 0)
                return new Dictionary<string, RecordingViewsStatistics>();

            var statistics = await _repository
                                   .GetAll()
                                   .Where(x => x.DomainId == domainId && recordingKeys.Contains(x.RecordingKey))
                                   .ToListAsync(cancellationToken);

            // Recordings with no stored statistics are simply absent from the result. ToDictionary
            // requires at most one document per RecordingKey within the domain.
            return statistics.ToDictionary(x => x.RecordingKey);
        }

        private readonly IExtendedRepository<RecordingViewsStatistics> _repository;
        private readonly IExtendedRepository<RecordingViewerMark> _viewerMarkRepository;
    }
}
