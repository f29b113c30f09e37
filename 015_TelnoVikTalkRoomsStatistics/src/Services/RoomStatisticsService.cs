/*
 * Tracks live room join sessions in memory and saves them to the repository through a batching
 * processor built with a one-minute period. Add and Remove key each session by session id and room
 * name. The batch callback updates stored entities by Id, inserts the new ones, and only then
 * drops the sessions whose removal was deferred. The removal is deferred because a session that
 * leaves before its first save still has an empty Id and would otherwise never be stored. The
 * query methods read only the repository.
 */
using System.Diagnostics;

using Backyard.Data.Extensions;

using Kontur.Utilities.Convertions.Time;

using Microsoft.Extensions.Logging;

using MongoDB.Driver;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Data.Collections;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Rooms.Statistics.Entities;

namespace TelnoVik.Talk.Rooms.Statistics.Services;

public partial class RoomStatisticsService : IRoomStatisticsService, IDisposable
{
    public RoomStatisticsService(IExtendedRepository<RoomJoinStatistics> roomStatisticsRepository, ILogger<RoomStatisticsService> logger)
    {
        this.logger = logger;
        // Only the repository is null-checked; the logger is stored as given.
        _roomStatisticsRepository = roomStatisticsRepository ?? throw new ArgumentNullException(nameof(roomStatisticsRepository));
        _roomActivityBatching = new DbEntitiesBatchingProcessor<RoomJoinStatistics>(RoomJoinStatisticsBatchProcess, TimeSpan.FromMinutes(1), false, logger);
    }

    public Task Add(string sessionId, string roomName, string? domainId, string userId, string? anonymousId, string? anonymousName, string urlParams, string platform, bool isViaProxy, string? realIp, string? country)
    {
        var sessionKey = BuildSessionKey(sessionId, roomName);
        // A new join under this key cancels a removal still waiting for the next batch.
        _scheduledToRemoveAfterProcessing.Remove(sessionKey);
        if (!_roomActivityBatching.ContainsEntity(sessionKey))
        {
            var entity = RoomJoinStatistics.Create(roomName, domainId, userId, anonymousId, anonymousName, urlParams, platform, isViaProxy, realIp, country);
            // Sets last activity half an update period ahead: with the one-minute period, a join
            // at 12:00:00 UTC records 12:00:30.
            entity.UpdateLastActivity(DateTime.UtcNow.Add(_roomActivityBatching.UpdatePeriod / 2));
            _roomActivityBatching.TryAddEntity(sessionKey, entity);
        }

        return Task.CompletedTask;
    }

    public void Remove(string sessionId, string roomName)
    {
        var sessionKey = BuildSessionKey(sessionId, roomName);

        // An entity with an empty Id has not been inserted yet. It is kept until the next batch
        // inserts it, and then RemoveSessions drops it.
        if (_roomActivityBatching.TryGetEntity(sessionKey, out var entity) && string.IsNullOrEmpty(entity.Id))
        {
            _scheduledToRemoveAfterProcessing.Add(sessionKey);
        }
        else
        {
            _roomActivityBatching.TryRemoveEntity(sessionKey);
        }
    }

    public async Task<RoomJoinStatistics[]> GetSessions(DateTime from, CancellationToken cancellationToken = default)
    {
        // The comparison is strict, so a session whose last activity equals from is excluded.
        return await _roomStatisticsRepository.GetAll().Where(s => s.LastActivityTime > from).ToArrayAsync(cancellationToken);
    }

    public async Task<IReadOnlyCollection<RoomJoinSession>> GetSessions(DateTime from, DateTime to, CancellationToken cancellationToken = default)
    {
        // Last activity must fall in [from, from + 10 h) and entry must be before to. With from at
        // 08:00, a session last active at 17:59 can match, but one at 18:00 cannot.
        var filter =
            Builders<RoomJoinStatistics>.Filter.Gte(x => x.LastActivityTime, from)
                                        .Lt(x => x.LastActivityTime, from.Add(_maxConferenceDuration))
                                        .Lt(x => x.EntryTime, to);
        return (await _roomStatisticsRepository.Find(filter, null, cancellationToken))
               .Select(rjs => new RoomJoinSession(rjs.DomainId, rjs.UserId, rjs.AnonymousId, rjs.RoomName, rjs.EntryTime, rjs.LastActivityTime))
               .ToArray();
    }

    public async Task<IReadOnlyCollection<RoomJoinSession>> GetSessionsByEntryTime(DateTime from, DateTime to, CancellationToken cancellationToken = default)
    {
        var filter =
            Builders<RoomJoinStatistics>.Filter.Gte(x => x.EntryTime, from)
                                        .Lt(x => x.EntryTime, to);
        return (await _roomStatisticsRepository.Find(filter, null, cancellationToken))
               .Select(rjs => new RoomJoinSession(rjs.DomainId, rjs.UserId, rjs.AnonymousId, rjs.RoomName, rjs.EntryTime, rjs.LastActivityTime))
               .ToArray();
    }

    public async Task<RoomJoinStatistics[]> GetSessionsForRange(string domainId, string roomName, DateTime entryDateFrom, DateTime entryDateTo, bool includeSessionHalls = false, CancellationToken cancellationToken = default)
    {
        // Finds sessions that overlap the range: entered before its end and still active after its
        // start.
        return await _roomStatisticsRepository.GetAll()
                                              .Where(s => s.DomainId == domainId && s.EntryTime < entryDateTo && s.LastActivityTime > entryDateFrom)
                                              .Where(s => includeSessionHalls ? s.RoomName == roomName || s.RoomName.StartsWith(roomName + '@') : s.RoomName == roomName)
                                              .ToArrayAsync(cancellationToken);
    }

    private async Task RoomJoinStatisticsBatchProcess(ICollection<RoomJoinStatistics> entitiesToProcess)
    {
        var watch = Stopwatch.StartNew();
        var entitiesList = entitiesToProcess.ToList();
        // The swap captures exactly the removals known when the batch starts. Removals scheduled
        // while it runs wait for the next batch.
        var sessionsToRemove = Interlocked.Exchange(ref _scheduledToRemoveAfterProcessing, new ConcurrentSet<string>());
        await UpdateRoomJoinStatistics(entitiesList.Select(x => x.Id).Where(id => !string.IsNullOrEmpty(id)).ToArray());
        var addedEntitiesCount = await AddPendingSessions(entitiesList);
        // The logged updated count covers every entity in the batch, including the ones just
        // added.
        var actualizedEntitiesCount = entitiesList.Count;
        // Removal runs after insertion, so deferred sessions are saved before they leave the
        // processor.
        RemoveSessions(sessionsToRemove);
        logger.LogInformation(
            "Актуализация статистики. Добавлено сессий: {addedSessionCount}. Обновлено сессий: {updatedSessionCount}. Длительность: {Elapsed}.",
            addedEntitiesCount, actualizedEntitiesCount, watch.ElapsedMilliseconds);
    }

    private void RemoveSessions(IEnumerable<string> sessions)
    {
        foreach (var session in sessions)
        {
            _roomActivityBatching.TryRemoveEntity(session);
        }
    }

    private async Task<int> AddPendingSessions(IEnumerable<RoomJoinStatistics> entitiesToProcess)
    {
        var sessionsToAdd = GetPendingSessions(entitiesToProcess);
        // An empty batch returns 0 without calling the repository.
        if (sessionsToAdd.Count == 0)
            return 0;
        await _roomStatisticsRepository.AddAllAsync(sessionsToAdd.Select(e => e));
        return sessionsToAdd.Count;
    }

    private List<RoomJoinStatistics> GetPendingSessions(IEnumerable<RoomJoinStatistics> activeSessions)
    {
        return activeSessions.Where(s => string.IsNullOrEmpty(s.Id)).ToList();
    }

    private string BuildSessionKey(string sessionId, string roomName)
    {
        // For example, session "s1" in room "r" gives "s1_r".
        return $"{sessionId}_{roomName}";
    }

    private readonly IExtendedRepository<RoomJoinStatistics> _roomStatisticsRepository;
    private readonly TimeSpan _maxConferenceDuration = 10.Hours();

    private readonly DbEntitiesBatchingProcessor<RoomJoinStatistics> _roomActivityBatching;
    /// <summary>
    /// This field is not readonly because the batch callback swaps it atomically.
    /// </summary>
    private ConcurrentSet<string> _scheduledToRemoveAfterProcessing = new();

    private readonly ILogger<RoomStatisticsService> logger;

    #region IDisposable

    public void Dispose()
    {
        _roomActivityBatching.Dispose();
    }

    #endregion
}
