/*
 * Keeps conference history records in a MongoDB-backed repository, answers lookups and filtered
 * listings over them, and publishes messages when a conference starts, gains content or loses
 * content. A "current" conference is one for a room with no EndTime. It is found or created by a
 * get-or-add path that can cache the result for one minute under a domain-and-room key. When an
 * insert is rejected, that path reads the existing record back from the primary. Batch updates are
 * split by BuildAdaptiveChunks into bulk-write chunks, and up to 20 chunks run in parallel.
 * Listing filters are built as expression trees: optional criteria are joined with And, then
 * wrapped by ApplyAccessFilter, which adds the domain check and the per-user Or branches.
 */
using TelnoVik.Talk.ConferencesHistory.Events;
using TelnoVik.Talk.Resources;
using TelnoVik.Talk.Resources.Services;
using TelnoVik.Talk.DistributedCache.Abstractions;
using Microsoft.Extensions.Logging;
using MongoDB.Driver;
using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.MongoDb.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Messaging;
using TelnoVik.Talk.Common.Date;
using TelnoVik.Talk.Common.Pagination;
using TelnoVik.Talk.Common.Pagination.HashEvaluator;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Resources.Events;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.ConferencesHistory.Services
{
    internal partial class ConferencesHistoryService(
        IExtendedRepository<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> conferencesRepository,
        ITalkInMemoryCache memoryCache,
        ILogger<ConferencesHistoryService> logger,
        IMessageSender messageSender,
        IPaginationService<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> paginationService)
        : IConferencesHistoryService
    {
        /// <summary>
        /// Fixed resource kind this service answers for. It is constant for the lifetime of the
        /// instance.
        /// </summary>
        public ResourceType ResourceType { get; } = ResourceType.ConferenceHistory;

        /// <summary>
        /// Exact lookup by domain and conference key. primaryPreffered is passed straight to the
        /// repository's GetAll, so callers can ask for a fresh read right after a write. The result
        /// is null when nothing matches.
        /// </summary>
        public async Task<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory?> GetConference(string domainId, string conferenceKey, bool primaryPreffered = false)
        {
            return await conferencesRepository
                .GetAll(primaryPreffered)
                .FirstOrDefaultAsync(c => c.DomainId == domainId && c.Key == conferenceKey);
        }

        /// <summary>
        /// Splits the keys into queries of at most 1000 keys each. For example, 2500 keys give
        /// three queries of 1000, 1000 and 500. Keys with no record are simply absent, and results
        /// come back grouped chunk by chunk rather than in key order.
        /// </summary>
        public async Task<IReadOnlyCollection<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>> GetConferences(string domainId, string[] conferenceKeys)
        {
            // Caps the size of each key list sent in one Contains query.
            const int chunkSize = 1000;

            // Sized for the best case of one record per key. Duplicates or missing keys only
            // change the final count.
            var conferences = new List<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>(conferenceKeys.Length);
            foreach (var chunk in conferenceKeys.Chunk(chunkSize))
            {
                var loaded = await conferencesRepository
                    .GetAll()
                    .Where(c => c.DomainId == domainId && chunk.Contains(c.Key))
                    .ToListAsync();

                conferences.AddRange(loaded);
            }

            return conferences;
        }

        /// <summary>
        /// Matches only if the user is in Participants or in InvitedParticipants, compared by user
        /// id, so a caller who never joined or was never invited gets no record.
        /// </summary>
        public async Task<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> GetConferenceWithParticipantCheck(string domainId, string conferenceKey, UserRef user)
        {
            return await conferencesRepository.GetAll()
                .FirstOrDefaultAsync(c => c.DomainId == domainId
                                         && c.Key == conferenceKey
                                         && (c.Participants.Any(p => p.UserId == user.Id)
                                             || c.InvitedParticipants.Any(p => p.UserId == user.Id)));
        }

        /// <summary>
        /// Publishes the start event only when this call created the conference. Any cached or
        /// already existing record returns straight away with no message.
        /// </summary>
        public async Task<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> GetOrAddCurrentConference(string domainId, string roomName, bool useCache = true)
        {
            var (conference, isNew) = await GetOrAddCurrentConferenceWithStatus(domainId, roomName, useCache);
            if (!isNew)
            {
                return conference;
            }

            // Для обновления истории после запуска конференции
            // Отправляем только после полного добавления конференции
            await SendConferenceStartedEvent(conference);
            return conference;
        }

        /// <summary>
        /// With useCache off, always queries the database. Otherwise the cache is tried first, and
        /// only a non-null database result is stored, for CacheTtl. A missing conference is
        /// therefore looked up again on every call.
        /// </summary>
        public async Task<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory?> GetCurrentConference(string domainId, string roomName, bool useCache = true)
        {
            if (!useCache)
            {
                return await GetCurrentConferenceInternal(domainId, roomName);
            }

            // The key uses roomName exactly as passed. A name with an "@hall" suffix and the bare
            // room name therefore get separate cache entries.
            var key = GetConferenceCacheKey(domainId, roomName);
            var cacheValue = await memoryCache.TryGet<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>(key);
            if (cacheValue.HasValue)
            {
                return cacheValue.Value;
            }

            var conference = await GetCurrentConferenceInternal(domainId, roomName);
            if (conference is not null)
            {
                await memoryCache.Set(key, conference, CacheTtl);
            }

            return conference;
        }

        /// <summary>
        /// Returns the conference plus whether this call inserted it. A cache hit always reports
        /// false, because whoever filled the cache has already handled creation.
        /// </summary>
        private async Task<(TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory conference, bool isNew)> GetOrAddCurrentConferenceWithStatus(string domainId, string roomName, bool useCache = true)
        {
            if (!useCache)
            {
                return await GetOrAddCurrentConferenceInternal(domainId, roomName);
            }

            var key = GetConferenceCacheKey(domainId, roomName);
            // A cached entry means the conference existed at most CacheTtl ago. It is returned
            // without checking whether it has since finished.
            var cachedConference = await memoryCache.Get<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>(key);
            if (cachedConference is not null)
            {
                return (cachedConference, false);
            }

            var (currentConference, isNew) = await GetOrAddCurrentConferenceInternal(domainId, roomName);
            // Caches the result whether it was found or newly added, so the next caller in the
            // same minute skips the database and never republishes the start event.
            await memoryCache.Set(key, currentConference, CacheTtl);
            return (currentConference, isNew);
        }

        /// <summary>
        /// Filtered, ordered and paged listing built by GetConferencesQuery.
        /// </summary>
        public async Task<IReadOnlyCollection<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>> GetConferences(TelnoVik.Talk.ConferencesHistory.Models.GetConferencesRequest request)
        {
            return await GetConferencesQuery(request).ToListAsync();
        }

        /// <summary>
        /// Every unfinished conference across all domains. The cancellation token is passed on to
        /// the query.
        /// </summary>
        public async Task<IReadOnlyCollection<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>> GetNotFinishedConferences(CancellationToken cancellationToken = default)
        {
            return await conferencesRepository
                .GetAll()
                .Where(c => c.EndTime == null)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Same unfinished check, limited to one domain and the given keys. conferenceKeys is
        /// enumerated inside the query translation.
        /// </summary>
        public async Task<IReadOnlyCollection<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>> GetNotFinishedConferences(string domainId, IEnumerable<string> conferenceKeys)
        {
            return await conferencesRepository
                .GetAll()
                .Where(c => c.EndTime == null && conferenceKeys.Contains(c.Key) && c.DomainId == domainId)
                .ToListAsync();
        }

        /// <summary>
        /// Counts with the base filter only. ExcludeKeys, ordering and paging from
        /// GetConferencesQuery are not applied here.
        /// </summary>
        public async Task<int> GetConferencesCount(TelnoVik.Talk.ConferencesHistory.Models.GetConferencesCountRequest request)
        {
            return await GetConferencesQueryInternal(request).CountAsync();
        }

        /// <summary>
        /// Finds conferences whose Contents dictionary holds a value equal to content, whatever its
        /// hall key. Records with null Contents are excluded first.
        /// </summary>
        private async Task<IReadOnlyCollection<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>> GetConferencesWithContent(string domainId, TelnoVik.Talk.ConferencesHistory.Entities.ConferenceContent content)
        {
            return await conferencesRepository
                .GetAll()
                .Where(c => c.DomainId == domainId && c.Contents != null && c.Contents.Any(a => a.Value == content))
                .ToListAsync();
        }

        /// <summary>
        /// Inserts conferences one at a time. Only a successful TryAdd publishes the start event. A
        /// rejected insert is logged as a duplicate and skipped, so one duplicate does not stop the
        /// rest of the batch.
        /// </summary>
        public async Task AddConferences(IEnumerable<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> conferences, CancellationToken cancellationToken)
        {
            foreach (var conference in conferences)
            {
                var isAdded = await conferencesRepository.TryAdd(conference, cancellationToken);
                if (isAdded)
                {
                    await SendConferenceStartedEvent(conference, cancellationToken);
                }
                else
                {
                    logger.LogWarning("Дубликат при добавлении конференции {domainId} {conferenceId} {roomName} {startTime}", conference.DomainId, conference.Id, conference.RoomName, conference.StartTime);
                }
            }
        }

        // Для обновления истории после запуска конференции
        private async Task SendConferenceStartedEvent(TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory conference, CancellationToken token = default)
        {
            var conferenceStartedEvent = new ConferenceStartedEvent
            {
                DomainId = conference.DomainId,
                RoomName = conference.RoomName,
                ConferenceKey = conference.Key
            };

            await messageSender.PublishEventAsync(conferenceStartedEvent, token);
        }

        /// <summary>
        /// The room name may carry a hall suffix, for example "room@hall1". The conference is found
        /// or created for "room", and the content is stored under the key "hall1". This path can
        /// create the conference and publish its start event before the content is added.
        /// </summary>
        public async Task AddContentToCurrentConference(string domainId, string roomName, TelnoVik.Talk.ConferencesHistory.Entities.ConferenceContent content)
        {
            var (generalRoomName, sessionHallName) = ParseRoomName(roomName);
            var conference = await GetOrAddCurrentConference(domainId, generalRoomName);

            await AddContentToConference(conference, content, sessionHallName);
        }

        /// <summary>
        /// Only the hall part of roomName is used, because the conference is found by key. If no
        /// conference matches, the call does nothing and publishes nothing.
        /// </summary>
        public async Task AddContentToConference(string domainId, string conferenceKey, string roomName, TelnoVik.Talk.ConferencesHistory.Entities.ConferenceContent content)
        {
            var (_, sessionHallName) = ParseRoomName(roomName);
            var conference = await GetConference(domainId, conferenceKey);
            if (conference is null)
            {
                return;
            }

            await AddContentToConference(conference, content, sessionHallName);
        }

        /// <summary>
        /// Removes the content from every conference in the domain that holds it. Each removal is
        /// done and reported separately, so a failure on one record leaves the earlier ones already
        /// changed.
        /// </summary>
        public async Task RemoveContentFromConferences(string domainId, TelnoVik.Talk.ConferencesHistory.Entities.ConferenceContent content)
        {
            var conferencesWithContent = await GetConferencesWithContent(domainId, content);

            foreach (var conferenceWithContent in conferencesWithContent)
            {
                await RemoveContentFromConferenceInternal(conferenceWithContent, content);
            }
        }


        /// <summary>
        /// Does nothing when the key is unknown. Otherwise it removes the content the same way as
        /// the bulk version.
        /// </summary>
        public async Task RemoveContentFromConference(string domainId, string conferenceKey, TelnoVik.Talk.ConferencesHistory.Entities.ConferenceContent content)
        {
            var conferenceWithContent = await GetConference(domainId, conferenceKey);
            if (conferenceWithContent is not null)
            {
                await RemoveContentFromConferenceInternal(conferenceWithContent, content);
            }
        }

        /// <summary>
        /// Deletes the given records through the repository in a single call.
        /// </summary>
        public async Task RemoveConferences(IEnumerable<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> streamRoomConferences)
        {
            await conferencesRepository.DeleteAllAsync(streamRoomConferences);
        }

        /// <summary>
        /// Upper bound on chunks written at the same time by the Parallel.ForEachAsync batch
        /// updates below.
        /// </summary>
        private const int MaxDegreeOfParallelism = 20;
        /// <summary>
        /// Upper bound on update models per bulk write in BuildAdaptiveChunks.
        /// </summary>
        private const int MaxUpdateChunkSize = 1000;
        /// <summary>
        /// Soft cap on the total participants carried by one chunk. A single larger conference
        /// still gets a chunk of its own.
        /// </summary>
        private const int LimitChunkParticipants = 10_000;

        /// <summary>
        /// Merges each conference's in-memory Participants into the stored set with AddToSetEach.
        /// Stored participants are kept, and entries already present are not added twice.
        /// </summary>
        public async Task UpdateConferencesParticipants(IList<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> conferences, CancellationToken cancellationToken)
        {
            if (conferences.Count == 0)
            {
                return;
            }

            var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = MaxDegreeOfParallelism, CancellationToken = cancellationToken };

            // Chunks are produced lazily as the parallel loop pulls them. Cancellation stops any
            // chunks not yet started.
            await Parallel.ForEachAsync(
                BuildAdaptiveChunks(conferences, conference =>
                {
                    var filter = Builders<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>.Filter.Eq(c => c.Id, conference.Id);
                    var update = Builders<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>.Update.AddToSetEach(c => c.Participants, conference.Participants);

                    return new UpdateOneModel<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>(filter, update);
                }),
                parallelOptions,
                async (chunk, token) => await conferencesRepository.UpdateAll(chunk, token));
        }

        /// <summary>
        /// Sets the same StartFrom time on every given conference in one repository call by id.
        /// </summary>
        public async Task UpdateConferencesTimerStart(IList<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> conferences, DateTime conferenceStartTime)
        {
            if (conferences.Count == 0)
            {
                return;
            }

            var conferenceIds = conferences
                .Select(c => c.Id)
                .ToArray();

            await conferencesRepository.TryUpdateAll(
                conferenceIds,
                c => c.Limits.Duration.StartFrom,
                () => conferenceStartTime
            );
        }

        /// <summary>
        /// Overwrites the stored Limits.Duration of each conference with its in-memory value.
        /// Unlike TryUpdateDurationLimits, it has no StartFrom guard and does not clear the cache.
        /// </summary>
        public async Task UpdateConferencesDurationLimits(List<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> conferencesWithoutMaxDuration, CancellationToken cancellationToken)
        {
            if (conferencesWithoutMaxDuration.Count == 0)
            {
                return;
            }

            var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = MaxDegreeOfParallelism, CancellationToken = cancellationToken };

            await Parallel.ForEachAsync(
                BuildAdaptiveChunks(conferencesWithoutMaxDuration, conference =>
                {
                    var filter = Builders<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>.Filter.Eq(c => c.Id, conference.Id);
                    var update = Builders<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>.Update.Set(c => c.Limits.Duration, conference.Limits.Duration);

                    return new UpdateOneModel<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>(filter, update);
                }),
                parallelOptions,
                async (chunk, token) => await conferencesRepository.UpdateAll(chunk, token));
        }

        /// <summary>
        /// Writes the final state of each conference in full. Participants, hall participants, end
        /// time, title, description, the empty flag and invitations are all replaced rather than
        /// merged.
        /// </summary>
        public async Task UpdateFinishedConferences(IList<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> conferences, CancellationToken cancellationToken)
        {
            if (conferences.Count == 0)
            {
                return;
            }

            var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = MaxDegreeOfParallelism, CancellationToken = cancellationToken };

            await Parallel.ForEachAsync(
                BuildAdaptiveChunks(conferences, conference =>
                {
                    // все что было InvitedParticipants но при этом в липе - сливаем его, следить за тем чтобы такого не было
                    conference.InvitedParticipants.ExceptWith(conference.Participants);
                    var filter = Builders<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>.Filter.Eq(c => c.Id, conference.Id);
                    var update = Builders<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>.Update
                        .Set(x => x.Participants, conference.Participants)
                        .Set(x => x.SessionHallParticipants, conference.SessionHallParticipants)
                        .Set(x => x.EndTime, conference.EndTime)
                        .Set(x => x.Title, conference.Title)
                        .Set(x => x.Description, conference.Description)
                        .Set(x => x.IsEmpty, conference.IsEmpty)
                        .Set(x => x.InvitedParticipants, conference.InvitedParticipants);

                    return new UpdateOneModel<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>(filter, update);
                }),
                parallelOptions,
                async (chunk, token) => await conferencesRepository.UpdateAll(chunk, token));
        }

        /// <summary>
        /// Updates the fields named by the expressions on the record with this Id. Nothing else on
        /// conferenceHistory is read.
        /// </summary>
        public async Task UpdateConference(TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory conferenceHistory, IEnumerable<KeyValuePair<Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, object>>, object>> expressionsDict)
        {
            await conferencesRepository.UpdateOne(conferenceHistory.Id, expressionsDict);
        }

        /// <summary>
        /// Succeeds only while the stored StartFrom is still null. Of several concurrent callers,
        /// only the one the repository reports as updated gets true.
        /// </summary>
        public async Task<bool> TryUpdateDurationLimits(TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory conference)
        {
            var filter = Builders<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>.Filter
                .Eq(c => c.Id, conference.Id)
                .Eq(c => c.Limits.Duration.StartFrom, null);

            var update = Builders<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>.Update
                .Set(x => x.Limits.Duration, conference.Limits.Duration);

            var updated = await conferencesRepository.TryUpdateOne(filter, update);
            if (updated)
            {
                // Drops the cached record so the next current-conference read picks up the new
                // limits instead of a copy up to CacheTtl old.
                var key = GetConferenceCacheKey(conference.DomainId, conference.RoomName);
                await memoryCache.Remove(key);
            }

            return updated;
        }

        /// <summary>
        /// Pages over the requested keys, limited to those where the user is a participant or an
        /// invitee. The page token is ordered by StartTime. The optional hash evaluator is attached
        /// to the page builder only when given.
        /// </summary>
        public async Task<ProtectedPage<IResource>> GetAccessibleForUser(string domainId, IReadOnlyCollection<string> keys, string userId, int take, string? pageTokenString, IHashEvaluator? hashEvaluator)
        {
            var initialQuery = conferencesRepository
                .GetAll()
                .Where(c => c.DomainId == domainId && keys.Contains(c.Key) && (c.Participants.Any(p => p.UserId == userId) || c.InvitedParticipants.Any(p => p.UserId == userId)));

            var pageToken = paginationService.CreatePageToken(pageTokenString, c => c.StartTime);
            var pageBuilder = paginationService.CreatePageBuilder(initialQuery, pageToken, take);
            if (hashEvaluator != null)
            {
                pageBuilder = pageBuilder.WithHashEvaluator(hashEvaluator);
            }

            var historyPage = await pageBuilder.GetPage();

            // Wraps the page entities with both navigation tokens so the caller can page forward
            // or back.
            return new ProtectedPage<IResource>(historyPage.Entities, historyPage.NextPageToken, historyPage.PrevPageToken);
        }

        /// <summary>
        /// Returns every record for the keys in the domain with no participant check. Access must
        /// be enforced by the caller.
        /// </summary>
        public async Task<IReadOnlyCollection<IResource>> Get(string domainId, IReadOnlyCollection<string> keys)
        {
            return await conferencesRepository
                .GetAll()
                .Where(x => x.DomainId == domainId && keys.Contains(x.Key))
                .ToListAsync();
        }

        /// <summary>
        /// Null when the key is unknown, since it reuses GetConference.
        /// </summary>
        public async Task<IResource> Get(string domainId, string key)
        {
            return await GetConference(domainId, key);
        }

        /// <summary>
        /// Counts the full filtered set first, then fetches one page newest-first with Key as a
        /// tie-breaker. The same query runs twice, so records added between the two calls can make
        /// Total and the page disagree.
        /// </summary>
        public async Task<TelnoVik.Talk.ConferencesHistory.Models.AiAssistantConferencesListResult> ListForAssistant(TelnoVik.Talk.ConferencesHistory.Models.AiAssistantConferencesListRequest request)
        {
            Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>> filter = BuildFilter(request);

            var query = conferencesRepository
                .GetAll()
                .Where(filter);

            var total = await query.CountAsync();

            var entities = await query
                .OrderByDescending(conference => conference.StartTime)
                .ThenByDescending(conference => conference.Key)
                .Skip(request.Offset)
                .Take(request.Limit)
                .ToListAsync();

            // NextOffset moves forward by the number actually returned. For example, offset 20
            // with 7 rows gives 27, and Total shows whether more remain.
            return new TelnoVik.Talk.ConferencesHistory.Models.AiAssistantConferencesListResult
            {
                Total = total,
                Offset = request.Offset,
                NextOffset = request.Offset + entities.Count,
                Conferences = entities
            };
        }

        /// <summary>
        /// Builds the assistant's filter from optional criteria. Each AddIf adds its expression
        /// only when the condition is true. HasRecording null adds neither recording check, and an
        /// empty Title adds no title check.
        /// </summary>
        private static Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>> BuildFilter(TelnoVik.Talk.ConferencesHistory.Models.AiAssistantConferencesListRequest request)
        {
            // Собираем общие критерии
            var commonFilters = new List<Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>>>();

            // The lambdas read request fields when the query is translated, so the null checks in
            // AddIf are what keep the null-forgiving operators from being reached with null.
            commonFilters.AddIf(request.ConferenceKeys is not null, c => request.ConferenceKeys!.Contains(c.Key));
            commonFilters.AddIf(request.FromDate is not null, c => c.StartTime >= request.FromDate);
            commonFilters.AddIf(request.ToDate is not null, c => c.StartTime < request.ToDate);
            // Case-insensitive substring match, done by lowering both the stored title and the
            // search text.
            commonFilters.AddIf(!string.IsNullOrEmpty(request.Title), c => c.Title.ToLower().Contains(request.Title!.ToLower()));
            // true keeps conferences with at least one Record content.
            commonFilters.AddIf(request.HasRecording == true, c => c.Contents != null && c.Contents.Any(kvp => kvp.Value.Type == ContentType.Record));
            // false keeps conferences with no contents at all, or whose contents have no Record
            // item.
            commonFilters.AddIf(request.HasRecording == false, c => c.Contents == null || c.Contents.All(kvp => kvp.Value.Type != ContentType.Record));
            // Added only for a non-empty map, because BuildParticipantsFilter aggregates and would
            // throw on an empty sequence.
            if (request.UserNameToUserIdsMatches.Count > 0)
            {
                commonFilters.Add(BuildParticipantsFilter(request));
            }

            // Assistant listings always include conferences where the user was only invited.
            return ApplyAccessFilter(request.DomainId, request.UserId, includeInvited: true, commonFilters);
        }

        /// <summary>
        /// Combines the domain check, the optional group filters and, for a known user, one branch
        /// per access route. With groups A and B and a user with invites included, the result is
        /// (Domain ∧ Participant ∧ B ∧ A) ∨ (Domain ∧ Invited ∧ B ∧ A).
        /// </summary>
        private static Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>> ApplyAccessFilter(string domainId, string? userId, bool includeInvited, IReadOnlyList<Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>>> groupFilters)
        {
            Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>> domainFilter = c => c.DomainId == domainId;

            // Aggregate without a seed throws on an empty list, so the case with no group filters
            // is handled separately.
            if (groupFilters.Count == 0)
            {
                // No user means no participant restriction, so any conference in the domain
                // matches.
                if (userId is null)
                {
                    return domainFilter;
                }

                // BuildUserFilters always yields at least the participant filter, so this
                // Aggregate has a first element and cannot throw.
                return BuildUserFilters(userId, includeInvited).Select(userFilter => domainFilter.And(userFilter)).Aggregate((totalFilter, currentFilter) => totalFilter.Or(currentFilter));
            }

            // Joins all group filters with And. Order does not change the result, only how the
            // expression is nested.
            var aggregatedFilter = groupFilters.Aggregate((totalFilter, currentFilter) => currentFilter.And(totalFilter));

            return userId is null
                ? domainFilter.And(aggregatedFilter)
                : BuildUserFilters(userId, includeInvited).Select(userFilter => domainFilter.And(userFilter).And(aggregatedFilter)).Aggregate((totalFilter, currentFilter) => totalFilter.Or(currentFilter));
        }

        /// <summary>
        /// Yields the participant check and, only with includeInvited, the invited check. The
        /// caller turns these into separate Or branches.
        /// </summary>
        private static IEnumerable<Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>>> BuildUserFilters(string userId, bool includeInvited)
        {
            Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>> participantFilter = c => c.Participants.Any(p => p.UserId == userId);
            yield return participantFilter;

            if (!includeInvited)
            {
                yield break;
            }

            Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>> invitedFilter = c => c.InvitedParticipants.Any(p => p.UserId == userId);
            yield return invitedFilter;
        }

        /// <summary>
        /// Every requested name must be satisfied, since the per-name filters are joined with And.
        /// Each name can be matched by any of its user ids or by an anonymous name.
        /// </summary>
        private static Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>> BuildParticipantsFilter(TelnoVik.Talk.ConferencesHistory.Models.AiAssistantConferencesListRequest request)
        {
            return request.UserNameToUserIdsMatches
                .Select(match => BuildParticipantFilter(match.Key, match.Value))
                .ToArray()
                .Aggregate((totalFilter, currentFilter) => currentFilter.And(totalFilter));
        }

        /// <summary>
        /// Works on the room name without its hall suffix. If the insert is rejected, another
        /// writer has added the current conference first, so it is read back from the primary to
        /// avoid a replica that has not yet seen it. isNew equals isAdded, so only the winning
        /// writer publishes the start event.
        /// </summary>
        private async Task<(TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory conference, bool isNew)> GetOrAddCurrentConferenceInternal(string domainId, string roomName)
        {
            var (generalRoomName, _) = ParseRoomName(roomName);
            var conference = await GetCurrentConferenceInternal(domainId, generalRoomName);
            if (conference is not null)
            {
                return (conference, false);
            }

            // New record for the bare room, starting now in UTC rounded by DateTimeUtils.Round
            // with the given step.
            conference = new TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory(generalRoomName, domainId, DateTimeUtils.Round(DateTime.UtcNow, TimeSpan.FromSeconds(-1)));
            var isAdded = await conferencesRepository.TryAdd(conference);
            if (!isAdded)
            {
                conference = await GetCurrentConferenceInternal(domainId, generalRoomName, ReadPreference.Primary);
            }

            // The null-forgiving operator assumes the rejected insert means a current record now
            // exists on the primary.
            return (conference!, isAdded);
        }

        /// <summary>
        /// Removes every Contents entry whose value equals content. The update event is sent only
        /// when the repository reports a removal, so repeating the call sends nothing.
        /// </summary>
        private async Task RemoveContentFromConferenceInternal(TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory conferenceHistory, TelnoVik.Talk.ConferencesHistory.Entities.ConferenceContent content)
        {
            var success = await conferencesRepository.RemoveFromCollection(conferenceHistory.Id, c => c.Contents, p => p.Value == content);

            logger.LogInformation("Попытка удаления контента {contentType} у конференции {conferenceId} {success}", content.Type, conferenceHistory.Id, success);

            if (success)
            {
                await SendConferenceResourceUpdatedEvent(conferenceHistory);
            }
        }

        /// <summary>
        /// One page of the filtered conferences by start time (newest first unless AscendingOrder), without the
        /// excluded keys.
        /// </summary>
        private IQueryable<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> GetConferencesQuery(TelnoVik.Talk.ConferencesHistory.Models.GetConferencesRequest request)
        {
            // Starts from the same filter used for counting, then narrows, orders and pages it.
            var query = GetConferencesQueryInternal(request);
            // An empty or null ExcludeKeys adds no condition.
            if (request.ExcludeKeys is { Length: > 0 })
                query = query.Where(c => !request.ExcludeKeys.Contains(c.Key));

            // Key is the tie-breaker so conferences with equal StartTime keep a stable order
            // across Skip and Take pages.
            query = request.AscendingOrder
                        ? query.OrderBy(c => c.StartTime).ThenBy(c => c.Key)
                        : query.OrderByDescending(c => c.StartTime).ThenByDescending(c => c.Key);
            return query.Skip(request.Offset).Take(request.Limit);
        }

        /// <summary>
        /// General listing filter. Conditions are added only for criteria that are present or
        /// enabled. The user, when present, limits results to participants, and to invitees too
        /// when IncludeInvited is set.
        /// </summary>
        private static Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>> BuildFilter(TelnoVik.Talk.ConferencesHistory.Models.GetConferencesRequestBase request)
        {
            var commonFilters = new List<Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>>>();

            // An empty RoomNames array adds no room condition, so all rooms match.
            commonFilters.AddIf(request.RoomNames is { Length: > 0 }, c => request.RoomNames!.Contains(c.RoomName));
            commonFilters.AddIf(request.FromDate is not null, c => c.StartTime >= request.FromDate);
            commonFilters.AddIf(request.ToDate is not null, c => c.StartTime < request.ToDate);
            commonFilters.AddIf(request.OnlyFinished, c => c.EndTime != null);
            commonFilters.AddIf(request.OnlyNotEmpty, c => !c.IsEmpty);
            commonFilters.AddIf(!string.IsNullOrEmpty(request.Filter), c => c.Title.ToLower().Contains(request.Filter!.ToLower()));
            // Compared for equality, so false keeps only records whose flag is stored as false.
            commonFilters.AddIf(request.ContainsDeepFakeDetections is not null, c => c.ContainsDeepFakeDetections == request.ContainsDeepFakeDetections);

            return ApplyAccessFilter(request.DomainId, request.User?.Id, request.IncludeInvited, commonFilters);
        }

        /// <summary>
        /// A conference where one of the users found by this name took part, or an anonymous participant under it.
        /// </summary>
        private static Expression<Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, bool>> BuildParticipantFilter(string userName, string[] userIds)
        {
            // Lowered once outside the expression, so the query compares against a constant.
            var name = userName.ToLower();
            // The anonymous-name branch checks for null first, so records without an anonymous
            // name are tested only by user id.
            return c => c.Participants.Any(p => userIds.Contains(p.UserId) || (p.AnonymousName != null && p.AnonymousName.ToLower().Contains(name)));
        }

        /// <summary>
        /// Shared by the count and the paged listing, so both use the same criteria.
        /// </summary>
        private IQueryable<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> GetConferencesQueryInternal(TelnoVik.Talk.ConferencesHistory.Models.GetConferencesRequestBase request)
        {
            var filter = BuildFilter(request);

            return conferencesRepository.GetAll().Where(filter);
        }

        /// <summary>
        /// Current means EndTime is null. A read preference is applied only when given. The
        /// get-or-add path passes Primary after a failed insert, and otherwise the repository's
        /// default is used.
        /// </summary>
        private async Task<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory?> GetCurrentConferenceInternal(string domainId, string roomName, ReadPreference? readPreference = null)
        {
            return await (readPreference is not null ? conferencesRepository.WithReadPreference(readPreference) : conferencesRepository).GetAll()
                .FirstOrDefaultAsync(c => c.DomainId == domainId
                                         && c.RoomName == roomName
                                         && c.EndTime == null);
        }

        /// <summary>
        /// Splits at the first '@'. "room@hall" gives ("room", "hall"), "a@b@c" gives ("a", "b@c"),
        /// and a name without '@' gives (roomName, "").
        /// </summary>
        private (string generalRoomName, string sessionHallName) ParseRoomName(string roomName)
        {
            var separatorIndex = roomName.IndexOf('@');
            var sessionHall = "";
            if (separatorIndex == -1)
            {
                return (roomName, sessionHall);
            }

            sessionHall = roomName.Substring(separatorIndex + 1);
            roomName = roomName.Substring(0, separatorIndex);

            return (roomName, sessionHall);
        }

        // contentRoomKey - имя конференции (зал) для mixed записей
        private async Task AddContentToConference(TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory conference, TelnoVik.Talk.ConferencesHistory.Entities.ConferenceContent content, string contentRoomKey)
        {
            var added = await conferencesRepository.AddToSet(conference.Id, c => c.Contents, () =>
            [
                new KeyValuePair<string, ConferenceContent>(contentRoomKey, content)
            ]);

            logger.LogInformation("Попытка добавить контент {contentType} к конференции {conferenceId} {success}", content.Type, conference.Id, added);

            if (!added)
            {
                return;
            }

            // The content-added event goes before the general resource-changed event. Both are
            // sent only after the database write succeeds.
            await SendConferenceContentAddedEvent(conference, content);

            await SendConferenceResourceUpdatedEvent(conference);
        }

        /// <summary>
        /// Identifies the content by type and id within the conference key. The content itself is
        /// not included.
        /// </summary>
        private async Task SendConferenceContentAddedEvent(TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory conference, TelnoVik.Talk.ConferencesHistory.Entities.ConferenceContent content)
        {
            var conferenceContentAddedEvent = new ConferenceContentAddedEvent
            {
                DomainId = conference.DomainId,
                ConferenceKey = conference.Key,
                ContentType = content.Type,
                ContentId = content.Id
            };

            await messageSender.PublishEventAsync(conferenceContentAddedEvent);
        }

        /// <summary>
        /// Tells resource listeners that this conference changed, passing its current in-memory
        /// title.
        /// </summary>
        private async Task SendConferenceResourceUpdatedEvent(TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory conference)
        {
            var resourcePropsChangedEvent = new ResourcePropsChangedEvent
            {
                DomainId = conference.DomainId,
                ResourceKey = conference.Key,
                ResourceTitle = conference.Title,
                ResourceType = ApiResourceType.ConferenceHistory,
            };
            await messageSender.PublishEventAsync(resourcePropsChangedEvent);
        }

        /// <summary>
        /// For example, domain "d1" and room "r1" give "conferenceHistory.d1-r1".
        /// </summary>
        private static string GetConferenceCacheKey(string domainId, string roomName) => $"conferenceHistory.{domainId}-{roomName}";

        /// <summary>
        /// Also the longest time a finished conference can still be served from the cache as
        /// current.
        /// </summary>
        private static readonly TimeSpan CacheTtl = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Starts a new chunk when adding the next conference would push the participant total over
        /// LimitChunkParticipants, or when the chunk already holds MaxUpdateChunkSize models. With
        /// participant counts 6000, 5000 and 3000, the chunks hold [6000] and [5000, 3000].
        /// </summary>
        private static IEnumerable<List<UpdateOneModel<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>>> BuildAdaptiveChunks(IEnumerable<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory> conferences, Func<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory, UpdateOneModel<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>> updateFactory)
        {
            var chunk = new List<UpdateOneModel<TelnoVik.Talk.ConferencesHistory.Entities.ConferenceHistory>>();
            var chunkParticipants = 0;

            foreach (var conference in conferences)
            {
                // The chunkParticipants > 0 check keeps an empty chunk from being emitted, so a
                // conference with 12000 participants still goes into a chunk of its own.
                // Conferences with no participants are split only by count.
                if ((chunkParticipants > 0 && chunkParticipants + conference.Participants.Count > LimitChunkParticipants) || chunk.Count >= MaxUpdateChunkSize)
                {
                    yield return chunk;
                    chunk = [];
                    chunkParticipants = 0;
                }

                chunkParticipants += conference.Participants.Count;
                // The factory runs here, as each conference is placed. Any change it makes to the
                // conference happens while the parallel loop is pulling chunks.
                chunk.Add(updateFactory(conference));
            }

            // Emits the last partial chunk. An empty input yields nothing.
            if (chunk.Count != 0)
            {
                yield return chunk;
            }
        }
    }
}
