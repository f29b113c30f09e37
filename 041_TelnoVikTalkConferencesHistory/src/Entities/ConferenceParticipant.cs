/*
 * Models a conference participant, who is either a registered user or an anonymous guest, together
 * with each device connection they opened. Both types base equality on a subset of their fields so
 * that HashSet collections deduplicate them. Participants compare by user and anonymous id, and
 * connections by platform and IP. Duration, country, proxy flag and entry time are ignored.
 */
using System.Diagnostics.CodeAnalysis;

namespace TelnoVik.Talk.ConferencesHistory.Entities;

public class ConferenceParticipant
{
    public ConferenceParticipant(string? userId, string? anonymousName, string? anonymousId)
    {
        UserId = userId;
        AnonymousName = anonymousName;
        AnonymousId = anonymousId;
    }

    /// <summary>
    /// Anonymous means UserId is null or empty. The attributes let callers treat AnonymousId as
    /// non-null in that case and UserId as non-null otherwise.
    /// </summary>
    [MemberNotNullWhen(false, nameof(UserId))]
    [MemberNotNullWhen(true, nameof(AnonymousId))]
    public bool IsAnonymous => string.IsNullOrEmpty(UserId);

    public string? UserId { get; init; }
    public string? AnonymousName { get; init; }
    public string? AnonymousId { get; init; }
    public TimeSpan? Duration { get; set; }
    public HashSet<ConferenceParticipantConnection> Connections { get; set; } = [];

    /// <summary>
    /// This returns AnonymousId for guests and UserId otherwise; for example, UserId "" with
    /// AnonymousId "a1" yields "a1".
    /// </summary>
    public string ParticipantId => IsAnonymous ? AnonymousId : UserId;

    public override bool Equals(object? obj)
    {
        return obj is ConferenceParticipant participant && Equals(participant);
    }

    public override int GetHashCode()
    {
        // The hash uses the same two fields as Equals, which keeps HashSet lookups consistent.
        return HashCode.Combine(UserId, AnonymousId);
    }

    protected bool Equals(ConferenceParticipant other)
    {
        return UserId == other.UserId && AnonymousId == other.AnonymousId;
    }
}

public class ConferenceParticipantConnection
{
    public ConferenceParticipantConnection(string appPlatform, bool isViaProxy, string realIp, string country, DateTime entryTime)
    {
        AppPlatform = appPlatform;
        IsViaProxy = isViaProxy;
        RealIp = realIp;
        Country = country;
        EntryTime = entryTime;
    }

    public string AppPlatform { get; init; }
    public bool IsViaProxy { get; init; }
    public string RealIp { get; init; }
    public string Country { get; init; }
    public DateTime EntryTime { get; init; }

    public override bool Equals(object? obj)
    {
        return obj is ConferenceParticipantConnection connection && Equals(connection);
    }

    public override int GetHashCode()
    {
        // The hash uses the same two fields as Equals, so a repeat join from one platform and IP
        // adds no new set entry, even with a later EntryTime.
        return HashCode.Combine(AppPlatform, RealIp);
    }

    protected bool Equals(ConferenceParticipantConnection other)
    {
        return AppPlatform == other.AppPlatform && RealIp == other.RealIp;
    }
}
