/*
 * Holds one participant's stay in a room as an entry time and a last-activity time, and can
 * produce a copy whose interval is trimmed for a session that ended by timeout.
 */
using System;

using Vostok.Commons.Time;

namespace TelnoVik.Talk.Rooms.Statistics.Entities;

public sealed class RoomJoinSession
{
    /// <summary>
    /// The participant is identified by userId, or by anonymousId when userId is null or empty.
    /// </summary>
    public RoomJoinSession(string domainId, string? userId, string? anonymousId, string roomName, DateTime entryTime, DateTime lastActivityTime)
        : this(domainId, string.IsNullOrEmpty(userId) ? anonymousId! : userId, roomName, entryTime, lastActivityTime)
    {
    }

    private RoomJoinSession(string domainId, string participantId, string roomName, DateTime entryTime, DateTime lastActivityTime)
    {
        DomainId = domainId;
        ParticipantId = participantId;
        RoomName = roomName;
        EntryTime = entryTime;
        LastActivityTime = lastActivityTime;
    }

    public string ParticipantId { get; init; }
    public string DomainId { get; init; }

    public DateTime EntryTime { get; init; }
    public DateTime LastActivityTime { get; set; }

    public string RoomName { get; init; }

    public RoomJoinSession Clip()
    {
        // Если сессия завешена по истчению таймаута (30 секунд), то вырезаем лишние 30 секунд из общей сессии.
        var measuredInterval = LastActivityTime - 30.Seconds();
        var intervalByTimeSpent = EntryTime + 30.Seconds();
        // Takes the earlier of the two candidates, so the start never passes the new end:
        // 10:00:00–10:05:00 becomes 10:00:30–10:04:30, while 10:00:00–10:00:40 becomes
        // 10:00:10–10:00:10, which has zero length.
        var entryTime = intervalByTimeSpent < measuredInterval ? intervalByTimeSpent : measuredInterval;
        return new RoomJoinSession(DomainId, ParticipantId, RoomName, entryTime, measuredInterval);
    }
}
