/*
 * Declares how room joins are recorded and read back: Add and Remove track a session by its id and
 * room, and the queries return stored RoomJoinStatistics records or RoomJoinSession intervals for
 * a time range.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Rooms.Statistics.Entities;

namespace TelnoVik.Talk.Rooms.Statistics.Services;

public interface IRoomStatisticsService
{
    Task Add(string sessionId, string roomName, string domainId, string? userId, string? anonymousId, string? anonymousName, string? urlParams, string? platform, bool isViaProxy, string? realIp, string? country);
    /// <summary>
    /// Remove is synchronous, unlike Add, and needs no domain or user data.
    /// </summary>
    void Remove(string sessionId, string roomName);

    Task<RoomJoinStatistics[]> GetSessionsForRange(string domainId, string roomName, DateTime entryDateFrom, DateTime entryDateTo, bool includeSessionHalls = false, CancellationToken cancellationToken = default);
    Task<RoomJoinStatistics[]> GetSessions(DateTime from, CancellationToken cancellationToken = default);

    Task<IReadOnlyCollection<RoomJoinSession>> GetSessions(DateTime from, DateTime to, CancellationToken cancellationToken = default);
    Task<IReadOnlyCollection<RoomJoinSession>> GetSessionsByEntryTime(DateTime from, DateTime to, CancellationToken cancellationToken = default);
}
