/*
 * Declares the video editing workflow, where each edit is a numbered version stored as a
 * ConferenceRecordingTask and addressed by recording id plus version. A version is created against
 * an expected version number, then marked started, given results and published, or acknowledged as
 * cancelled, deleted or moved to another status. GetState works by domain and key, and
 * RevertToOriginal takes only a recording id.
 */
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Services.VideoEditor;

public interface IRecordingVideoEditorService
{
    Task<ConferenceRecordingTask> AckCancel(string recordingId, int version, string? reason, CancellationToken token = default);
    /// <summary>
    /// expectedVersion ties creation to the version number the caller last read, and the
    /// RecordingTimeRange array supplies the ranges.
    /// </summary>
    Task<ConferenceRecordingTask> CreateVersion(string domainId, string recordingKey, int expectedVersion, RecordingTimeRange[] timeRanges, CancellationToken token = default);
    Task<bool> DeleteVersion(string recordingId, int version, CancellationToken token = default);
    Task<RecordingVideoEditorState> GetState(string domainId, string recordingKey, CancellationToken token = default);
    Task<ConferenceRecordingTask?> GetVersion(string recordingId, int version, CancellationToken token = default);
    Task<ConferenceRecordingTask[]> GetVersions(string recordingId, CancellationToken token = default);
    Task<ConferenceRecordingTask?> MarkStarted(string recordingId, int version, CancellationToken token = default);
    Task MarkTranscriptRemoved(string recordingId, int version, CancellationToken token = default);
    Task<ConferenceRecordingTask?> Publish(string recordingId, int version, RecordingSourceSnapshot recordingSourceSnapshot, CancellationToken token = default);
    /// <summary>
    /// Accepts a nullable recording id and reports its outcome as a bool.
    /// </summary>
    Task<bool> RevertToOriginal(string? recordingId, CancellationToken token = default);
    /// <summary>
    /// Takes a ConferenceRecordingModifiedStatus value and an optional error message, and returns a
    /// nullable task.
    /// </summary>
    Task<ConferenceRecordingTask?> SetStatus(string recordingId, int version, ConferenceRecordingModifiedStatus status, string? errorMessage = null, CancellationToken token = default);
    Task<ConferenceRecordingTask?> UpdateResult(string recordingId, int version, RecordingSourceSnapshot result, CancellationToken token = default);
    Task<ConferenceRecordingTask?> UpdateSpeechCoreRecordId(string recordingId, int version, string? speechCoreRecordId, CancellationToken token = default);
}
