/*
 * Describes one person in a recording: either a registered user identified by UserId, or an
 * anonymous guest with AnonymousName and AnonymousId, along with an offline flag that SetOnline
 * clears.
 */
using System.Diagnostics.CodeAnalysis;

namespace TelnoVik.Talk.Recordings.Domain;

public class ConferenceRecordingParticipant
{
    public ConferenceRecordingParticipant()
    {
    }

    internal ConferenceRecordingParticipant(string? userId, string? anonymousName, string? anonymousId, bool isOffline)
    {
        UserId = userId;
        AnonymousName = anonymousName;
        AnonymousId = anonymousId;
        IsOffline = isOffline;
    }

    public string? UserId { get; init; }

    public string? AnonymousName { get; init; }

    public string? AnonymousId { get; init; }

    public static ConferenceRecordingParticipant CreateOffline(string? userId)
    {
        return new ConferenceRecordingParticipant(userId, null, null, true);
    }

    public static ConferenceRecordingParticipant CreateOnline(string? userId, string? anonymousName, string anonymousId)
    {
        return new ConferenceRecordingParticipant(userId, anonymousName, anonymousId, false);
    }

    public bool IsOffline { get; private set; }

    public void SetOnline() => IsOffline = false;

    /// <summary>
    /// Anonymous means UserId is null or empty. The attributes let the compiler treat UserId as
    /// non-null when this is false and AnonymousId as non-null when it is true.
    /// </summary>
    [MemberNotNullWhen(false, nameof(UserId))]
    [MemberNotNullWhen(true, nameof(AnonymousId))]
    public bool IsAnonymous => string.IsNullOrEmpty(UserId);
}
