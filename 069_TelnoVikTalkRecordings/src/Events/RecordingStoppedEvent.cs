/*
 * Record-typed event payload describing a stopped recording: its domain, id, conference key,
 * participant array, start and end times, and whether it is a stream recording.
 */
using System;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Events;

public record RecordingStoppedEvent
{
    public string DomainId { get; init; } = null!;
    public string RecordingId { get; init; } = null!;
    public ConferenceRecordingParticipant[] Participants { get; init; } = null!;
    public string ConferenceKey { get; init; } = null!;
    public DateTime StartTime { get; init; }
    public DateTime EndTime { get; init; }
    public bool IsStreamRecording { get; init; }
}
