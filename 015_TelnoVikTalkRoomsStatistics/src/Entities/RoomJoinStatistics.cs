/*
 * Stores one room join as a record with the room, domain, user or anonymous identity, client
 * details, and an entry time and last-activity time. Create stamps the entry with the current UTC
 * time, and UpdateLastActivity later replaces only the last-activity time. Id is not set here and
 * is filled by the MongoDB map's generator on insert.
 */
using System;

using Backyard.Data;

using JetBrains.Annotations;

using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Common.Date;

namespace TelnoVik.Talk.Rooms.Statistics.Entities;

public class RoomJoinStatistics : IHasPrimaryKey<string>
{
    [UsedImplicitly]
    [UsedAsBsonConstructor]
    private RoomJoinStatistics()
    {
    }

    private RoomJoinStatistics(
        string roomName,
        string domainId,
        string userId,
        string anonymousId,
        string anonymousName,
        DateTime entryTime,
        string? urlParams,
        string? platform,
        bool isViaProxy,
        string? realIp,
        string? country)
    {
        RoomName = roomName;
        DomainId = domainId;
        UserId = userId;
        AnonymousId = anonymousId;
        AnonymousName = anonymousName;
        // EntryTime goes through Round with a one-minute step, and LastActivityTime copies the
        // resulting value, so a new record starts with a zero-length interval.
        EntryTime = entryTime.Round(TimeSpan.FromMinutes(1));
        LastActivityTime = EntryTime;
        UrlParams = urlParams;
        Platform = platform;
        IsViaProxy = isViaProxy;
        RealIp = realIp;
        Country = country;
    }

    public string RoomName { get; private set; }
    public string DomainId { get; private set; }
    public string UserId { get; private set; }
    public string AnonymousId { get; private set; }

    public string AnonymousName { get; internal set; }

    public DateTime EntryTime { get; internal set; }

    public DateTime LastActivityTime { get; internal set; }

    public string Id { get; private set; }

    public string? UrlParams { get; private set; }

    public string? Platform { get; private set; }

    public bool IsViaProxy { get; private set; }

    public string? RealIp { get; private set; }

    public string? Country { get; private set; }

    public static RoomJoinStatistics Create(
        string roomName,
        string domainId,
        string userId,
        string anonymousId,
        string anonymousName,
        string? urlParams = null,
        string? platform = null,
        bool isViaProxy = false,
        string? realIp = null,
        string? country = null
    )
    {
        // The entry time always comes from DateTime.UtcNow here, and callers cannot pass their
        // own.
        return new RoomJoinStatistics(roomName, domainId, userId, anonymousId, anonymousName, DateTime.UtcNow, urlParams, platform, isViaProxy, realIp, country);
    }

    public void UpdateLastActivity(DateTime lastDateTime)
    {
        LastActivityTime = lastDateTime;
    }

    public bool IsAnonymous()
    {
        // Anonymity is judged by a non-empty AnonymousName, not by AnonymousId, so a record with
        // an AnonymousId but no name counts as not anonymous.
        return !string.IsNullOrEmpty(AnonymousName);
    }
}
