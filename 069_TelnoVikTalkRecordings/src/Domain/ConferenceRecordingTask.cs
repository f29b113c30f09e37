/*
 * Tracks one edit job for a recording: the target recording and version, the time ranges to apply,
 * the status, the produced RecordingSourceSnapshot and any transcript link. Create validates the
 * input and queues the job. SetResult stores the output that
 * ConferenceRecording.ApplyPublishedVersion and EditedRecordingVersion.Create need, and SetStatus
 * records the outcome. Every mutator refreshes LastActivityDate.
 */
using Backyard.Data;

namespace TelnoVik.Talk.Recordings.Domain;

public class ConferenceRecordingTask : IHasPrimaryKey<string>
{
    public DateTime CreatedDate { get; private set; }

    public string? ErrorMessage { get; private set; }

    public bool HasTranscript { get; private set; }

    public string? Id { get; private set; }

    public bool IsTranscriptRemoved { get; private set; }

    public DateTime LastActivityDate { get; private set; }

    public DateTime? PublishedAt { get; private set; }

    public string? RecordingId { get; private set; }

    public string? RecordingKey { get; private set; }

    public RecordingSourceSnapshot? Result { get; private set; }

    public string? SpeechCoreRecordId { get; private set; }

    public ConferenceRecordingModifiedStatus Status { get; private set; }

    public RecordingTimeRange[] TimeRanges { get; private set; } = [];

    public int Version { get; private set; }

    /// <summary>
    /// Rejects a null or whitespace id or key and any version below 1. The time ranges are copied
    /// into a new array, so later changes to the caller's array are not seen, although the range
    /// objects themselves are shared; null gives an empty array.
    /// </summary>
    public static ConferenceRecordingTask Create(
        string? recordingId,
        string? recordingKey,
        int version,
        RecordingTimeRange[]? timeRanges
        )
    {
        if (string.IsNullOrWhiteSpace(recordingId))
            throw new ArgumentException("Value cannot be null or whitespace.", nameof(recordingId));

        if (string.IsNullOrWhiteSpace(recordingKey))
            throw new ArgumentException("Value cannot be null or whitespace.", nameof(recordingKey));

        if (version < 1)
            throw new ArgumentOutOfRangeException(nameof(version), version, "Version must be greater than zero.");

        var task = new ConferenceRecordingTask
            {
                RecordingId = recordingId,
                RecordingKey = recordingKey,
                Version = version,
                TimeRanges = timeRanges?.ToArray() ?? Array.Empty<RecordingTimeRange>(),
                Status = ConferenceRecordingModifiedStatus.Queued,
                CreatedDate = DateTime.UtcNow,
                LastActivityDate = DateTime.UtcNow,
            };

        return task;
    }

    public void MarkTranscriptRemoved()
    {
        IsTranscriptRemoved = true;
        LastActivityDate = DateTime.UtcNow;
    }

    /// <summary>
    /// HasTranscript follows the id: null or empty clears it, and any other value sets it.
    /// </summary>
    public void SetSpeechCoreId(string? speechCoreRecordId)
    {
        SpeechCoreRecordId = speechCoreRecordId;
        HasTranscript = !string.IsNullOrEmpty(speechCoreRecordId);
        LastActivityDate = DateTime.UtcNow;
    }

    public void SetResult(RecordingSourceSnapshot result)
    {
        ArgumentNullException.ThrowIfNull(result);

        Result = result;
        LastActivityDate = DateTime.UtcNow;
    }

    public void SetStatus(
        ConferenceRecordingModifiedStatus status,
        string? errorMessage = null
        )
    {
        Status = status;

        // ErrorMessage changes only for Failed, Canceled or Replaced; other statuses keep the
        // existing message.
        if (status is ConferenceRecordingModifiedStatus.Failed
                      or ConferenceRecordingModifiedStatus.Canceled
                      or ConferenceRecordingModifiedStatus.Replaced)
        {
            ErrorMessage = errorMessage;
        }

        if (status == ConferenceRecordingModifiedStatus.Published)
        {
            // Only the first move to Published is timestamped; later calls keep that time.
            PublishedAt ??= DateTime.UtcNow;
        }

        LastActivityDate = DateTime.UtcNow;
    }
}
