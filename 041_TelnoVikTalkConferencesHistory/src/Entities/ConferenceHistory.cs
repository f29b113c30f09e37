/*
 * A stored record of one conference run: its identity, timing, planned-meeting data, participant
 * sets and content links, plus small classes for duration caps. Identity rests on Key alone,
 * because Equals and GetHashCode both use only Key, so two instances with different Id but the
 * same Key compare equal. IsFinished is derived from EndTime and is not stored in BSON. The
 * planned end derived from the duration limits is not stored either.
 */
using System.Diagnostics.CodeAnalysis;
using Backyard.Data;
using MongoDB.Bson.Serialization.Attributes;
using TelnoVik.Talk.Resources;

namespace TelnoVik.Talk.ConferencesHistory.Entities;

public class ConferenceHistory : IResource, IHasPrimaryKey<string>
{
    public string? Id { get; set; }

    public string Key { get; init; } = null!;

    // Unique name
    public string RoomName { get; init; } = null!;

    public string DomainId { get; init; } = null!;
    public ConferenceHistoryLimits Limits { get; init; } = new();
    public DateTime StartTime { get; init; }
    public DateTime? EndTime { get; set; }
    public string? MeetId { get; init; }
    public DateTime? PlannedStartTime { get; set; }
    public DateTime? PlannedEndTime { get; set; }
    public string? CalendarEventDescription { get; set; }
    public string? CalendarEventId { get; set; }
    public string? CalendarMeetId { get; set; }
    public string? Title { get; set; }
    public DateTime CreatedDate => StartTime;
    /// <summary>
    /// A conference counts as planned exactly when MeetId is set.
    /// </summary>
    public bool IsPlannedMeeting => MeetId != null;
    public string? Description { get; set; }
    public HashSet<ConferenceParticipant> Participants { get; set; } = [];
    public HashSet<ConferenceParticipant> InvitedParticipants { get; set; } = [];
    public Dictionary<string, HashSet<ConferenceParticipant>> SessionHallParticipants { get; set; } = [];
    public Dictionary<string, Dictionary<string, int>> SessionHallMessagesCountByChannel { get; set; } = [];
    public KeyValuePair<string, ConferenceContent>[]? Contents { get; set; }
    public Dictionary<string, int>? MessagesCountByChannel { get; set; }

    public bool IsFilled { get; set; }
    /// <summary>
    /// This is computed from EndTime on each read. The attribute lets callers treat EndTime as
    /// non-null once this returns true.
    /// </summary>
    [BsonIgnore]
    [MemberNotNullWhen(true, nameof(EndTime))] public bool IsFinished => EndTime != null;
    public bool IsEmpty { get; set; } // Нет участников
    public bool IsCreatedFromExternalUpload { get; init; }
    public bool ContainsDeepFakeDetections { get; set; }

    public ConferenceHistory()
    {
    }

    public ConferenceHistory(string roomName, string? domainId, DateTime startTime)
    {
        // Key is assigned only by this constructor, one generated value per instance; the
        // parameterless constructor leaves it unset.
        Key = IdGenerator.Generate(20);
        RoomName = roomName;
        // The null-forgiving operator lets a null domainId pass straight into the non-nullable
        // DomainId.
        DomainId = domainId!;
        StartTime = startTime;
    }

    public override bool Equals(object? obj)
    {
        return obj is ConferenceHistory conference && Equals(conference);
    }

    public override int GetHashCode()
    {
        return Key.GetHashCode();
    }

    public bool IsAccessibleToUser(string userId)
    {
        // This checks both the attended and the invited sets by UserId only. A non-empty userId
        // never matches an anonymous entry, whose UserId is null or empty.
        return Participants.Any(x => x.UserId == userId) || InvitedParticipants.Any(x => x.UserId == userId);
    }

    private bool Equals(ConferenceHistory other)
    {
        return Key == other.Key;
    }
}

public class ConferenceHistoryLimits
{
    public ConferenceHistoryDurationLimits Duration { get; init; } = new();
}

public class ConferenceHistoryDurationLimits
{
    public TimeSpan? MaxDuration { get; set; }
    public DateTime? StartFrom { get; set; }

    [BsonIgnore]
    public DateTime? PlannedEndTime => StartFrom + MaxDuration;
}
