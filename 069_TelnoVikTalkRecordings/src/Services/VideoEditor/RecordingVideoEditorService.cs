/*
 * Manages edited versions of video recordings. Each version is a task document stored apart from
 * the recording and found by recording id plus version number, while the recording itself holds
 * LastOverallVersion and PublishVersion. CreateVersion checks the caller's expected version, bumps
 * the recording's version with a filtered write, marks older queued or running tasks Replaced,
 * then adds the new task. Later calls move a task from Queued to Running and on to an end status,
 * and Publish copies a running task's result onto the recording only while the recording still
 * points at that version. Published, Failed, Canceled and Replaced are final, and TrySetStatus
 * refuses to leave them.
 */
using Backyard.Data.Extensions;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Exceptions;

namespace TelnoVik.Talk.Recordings.Services.VideoEditor;

internal class RecordingVideoEditorService : IRecordingVideoEditorService
{
    public RecordingVideoEditorService(
        IExtendedRepository<ConferenceRecording> recordingsRepository,
        IExtendedRepository<ConferenceRecordingTask> modifiedRepository,
        ILogger<RecordingVideoEditorService> logger)
    {
        _recordingsRepository = recordingsRepository;
        _modifiedRepository = modifiedRepository;
        _logger = logger;
    }

    /// <summary>
    /// Returns null when the version does not exist; otherwise returns the task, written only if it
    /// was not already in an end status.
    /// </summary>
    public async Task<ConferenceRecordingTask?> AckCancel(string recordingId, int version, string? reason, CancellationToken token = default)
    {
        var versionDoc = await GetVersion(recordingId, version, token);
        if (versionDoc == null)
            return null;

        if (TrySetStatus(versionDoc, ConferenceRecordingModifiedStatus.Canceled, reason))
            await _modifiedRepository.UpdateAsync(versionDoc, token);

        return versionDoc;
    }

    public async Task<ConferenceRecordingTask?> CreateVersion(
        string domainId,
        string recordingKey,
        int expectedVersion,
        RecordingTimeRange[] timeRanges,
        CancellationToken token = default)
    {
        // Zero is valid and matches a recording never edited, because GetState turns a null
        // LastOverallVersion into 0.
        if (expectedVersion < 0)
            throw new ArgumentOutOfRangeException(nameof(expectedVersion), expectedVersion, "Expected version cannot be negative.");
        // Runs before any read, so bad ranges are rejected without touching storage.
        ValidateTimeRanges(timeRanges);

        var state = await GetState(domainId, recordingKey, token);
        if (state == null)
            throw new RecordingNotFoundException($"Recording with key '{recordingKey}' not found");
        var current = state.LastOverallVersion;
        // Example: expected 2 while the recording is at 3 throws with both numbers, so the caller
        // can reload and retry.
        if (current != expectedVersion)
            throw new VideoEditorVersionChangedException(expectedVersion, current);

        var recording = state.Recording;
        // The raw nullable value is kept for the write filter, whereas current has null turned
        // into 0, so a never-edited recording is matched on null rather than on 0.
        var storedVersion = recording.LastOverallVersion;
        var nextVersion = current + 1;
        // Called before the version is moved, so it sees the recording as it was before this edit.
        recording.EnsureOriginalSnapshot();
        recording.MoveToNewOverallVersion(nextVersion);
        recording.ModifiedDate = DateTime.UtcNow;
        // The write only succeeds if the stored LastOverallVersion is still the one checked above,
        // so of two concurrent edits with the same expected version only one creates the task.
        if (!await _recordingsRepository.TryUpdateByFilter(recording, x => x.LastOverallVersion, storedVersion, token))
        {
            // Re-reads only to report the winning version; if the recording is gone or no longer
            // editable, the checked value is reported instead.
            var latest = await GetState(domainId, recordingKey, token);
            throw new VideoEditorVersionChangedException(expectedVersion, latest?.LastOverallVersion ?? current);
        }

        // The task is built only after the recording write succeeded, so a lost race leaves no
        // orphan task.
        var created = ConferenceRecordingTask.Create(recording.Id, recording.UniqueKey, nextVersion, timeRanges);
        // Runs before the add, so the new task is not yet stored; excluding nextVersion still
        // protects any stored task with that number. Example: version 1 running and 2 queued,
        // creating 3 marks both Replaced.
        await SupersedeNonTerminalVersions(recording.Id, nextVersion, token);
        await _modifiedRepository.AddAsync(created, token);
        return created;
    }

    /// <summary>
    /// Removes only the task document; the recording's LastOverallVersion and PublishVersion are
    /// left as they are.
    /// </summary>
    public async Task<bool> DeleteVersion(string recordingId, int version, CancellationToken token = default)
    {
        var versionDoc = await GetVersion(recordingId, version, token);
        if (versionDoc == null)
            return false;

        await _modifiedRepository.DeleteAsync(versionDoc, token);
        return true;
    }

    /// <summary>
    /// Returns null both for a missing or removed recording and for one that cannot be edited, so
    /// CreateVersion reports both cases as not found.
    /// </summary>
    public async Task<RecordingVideoEditorState?> GetState(string domainId, string recordingKey, CancellationToken token = default)
    {
        var recording = await _recordingsRepository.GetAll().FirstOrDefaultAsync(x => x.DomainId == domainId
                                                                                      && x.UniqueKey == recordingKey
                                                                                      && !x.IsRemoved, token);
        if (recording == null)
            return null;
        if (!CanEditRecording(recording))
            return null;

        var lastOverallVersion = recording.LastOverallVersion ?? 0;
        var publishVersion = recording.PublishVersion;
        ConferenceRecordingTask? currentVersion = null;
        // With no edits yet there is no task to look up, so CurrentVersion stays null.
        if (lastOverallVersion > 0)
            currentVersion = await _modifiedRepository.GetAll().FirstOrDefaultAsync(x => x.RecordingId == recording.Id
                                                                                         && x.Version == lastOverallVersion, token);

        return new RecordingVideoEditorState
        {
            Recording = recording,
            LastOverallVersion = lastOverallVersion,
            PublishVersion = publishVersion,
            CurrentVersion = currentVersion
        };
    }

    public Task<ConferenceRecordingTask?> GetVersion(string recordingId, int version, CancellationToken token = default)
    {
        // Null when no task has this recording id and version.
        return _modifiedRepository.GetAll()
                                  .FirstOrDefaultAsync(x => x.RecordingId == recordingId
                                                            && x.Version == version,
                                                       token);
    }

    public Task<ConferenceRecordingTask[]> GetVersions(string recordingId, CancellationToken token = default)
    {
        // Newest version first.
        return _modifiedRepository.GetAll()
                                  .Where(x => x.RecordingId == recordingId)
                                  .OrderByDescending(x => x.Version)
                                  .ToArrayAsync(token);
    }

    public async Task<ConferenceRecordingTask?> MarkStarted(string recordingId, int version, CancellationToken token = default)
    {
        var versionDoc = await GetVersion(recordingId, version, token);
        if (versionDoc == null)
            return null;
        // Only Queued becomes Running; any other status is returned unchanged, so a repeated start
        // call writes nothing and a canceled or replaced task is not revived.
        if (versionDoc.Status != ConferenceRecordingModifiedStatus.Queued)
            return versionDoc;

        versionDoc.SetStatus(ConferenceRecordingModifiedStatus.Running, null);
        await _modifiedRepository.UpdateAsync(versionDoc, token);
        return versionDoc;
    }

    /// <summary>
    /// Writes regardless of the task's status; a missing version is ignored silently.
    /// </summary>
    public async Task MarkTranscriptRemoved(string recordingId, int version, CancellationToken token = default)
    {
        var versionDoc = await GetVersion(recordingId, version, token);
        if (versionDoc == null)
            return;

        versionDoc.MarkTranscriptRemoved();
        await _modifiedRepository.UpdateAsync(versionDoc, token);
    }

    public async Task<ConferenceRecordingTask?> Publish(string recordingId, int version, RecordingSourceSnapshot recordingSourceSnapshot, CancellationToken token = default)
    {
        var modified = await GetVersion(recordingId, version, token);
        if (modified == null)
        {
            _logger.LogWarning("VideoEditor publish skipped because version was not found {RecordingId} {Version}", recordingId, version);
            return null;
        }
        // Only a running task may publish; queued and finished tasks are returned untouched.
        if (modified.Status != ConferenceRecordingModifiedStatus.Running)
        {
            _logger.LogInformation("VideoEditor publish skipped because version is not active {RecordingId} {Version} {Status}", recordingId, version, modified.Status);
            return modified;
        }

        // The result is set before the recording checks, so it is saved with the task even in the
        // Replaced branches below, since a running task always accepts Replaced.
        modified.SetResult(recordingSourceSnapshot);

        var recording = await _recordingsRepository.GetAll().FirstOrDefaultAsync(x => x.Id == recordingId, token);
        if (recording == null)
        {
            _logger.LogWarning("VideoEditor publish skipped because recording was not found {RecordingId} {Version}", recordingId, version);
            if (TrySetStatus(modified, ConferenceRecordingModifiedStatus.Replaced, "Recording was not found during publish"))
                await _modifiedRepository.UpdateAsync(modified, token);
            return modified;
        }

        // Example: publishing version 2 while the recording is already at 3 marks 2 Replaced and
        // leaves the recording alone.
        if (recording.LastOverallVersion != version || modified.Status == ConferenceRecordingModifiedStatus.Replaced)
        {
            if (TrySetStatus(modified, ConferenceRecordingModifiedStatus.Replaced, "Superseded by newer version during publish"))
                await _modifiedRepository.UpdateAsync(modified, token);
            return modified;
        }

        recording.ApplyPublishedVersion(modified);
        recording.ModifiedDate = DateTime.UtcNow;
        // The filter requires LastOverallVersion to still equal this version, so a CreateVersion
        // that ran after the read makes the write fail and the task becomes Replaced instead of
        // Published.
        if (await _recordingsRepository.TryUpdateByFilter(recording, x => x.LastOverallVersion, version, token))
        {
            if (TrySetStatus(modified, ConferenceRecordingModifiedStatus.Published, null))
                await _modifiedRepository.UpdateAsync(modified, token);
        }
        else if (TrySetStatus(modified, ConferenceRecordingModifiedStatus.Replaced, "Superseded by newer version during publish"))
            await _modifiedRepository.UpdateAsync(modified, token);

        return modified;
    }

    /// <summary>
    /// Does not check whether the recording is removed or editable. Queued and running tasks are
    /// canceled first, then the recording is reverted and written without a version filter.
    /// </summary>
    public async Task<bool> RevertToOriginal(string recordingId, CancellationToken token = default)
    {
        var recording = await _recordingsRepository.GetAll().FirstOrDefaultAsync(x => x.Id == recordingId, token);
        if (recording == null)
            return false;

        var nonTerminalVersions = await _modifiedRepository.GetAll()
                                                           .Where(x => x.RecordingId == recordingId
                                                                       && (x.Status == ConferenceRecordingModifiedStatus.Queued
                                                                           || x.Status == ConferenceRecordingModifiedStatus.Running))
                                                           .ToListAsync(token);
        foreach (var version in nonTerminalVersions)
        {
            if (TrySetStatus(version, ConferenceRecordingModifiedStatus.Canceled, "Recording reverted to original"))
                await _modifiedRepository.UpdateAsync(version, token);
        }

        recording.RevertToOriginal();
        recording.ModifiedDate = DateTime.UtcNow;
        await _recordingsRepository.UpdateAsync(recording, token);
        return true;
    }

    /// <summary>
    /// Accepts any target status, Queued and Running included, as long as the task is not already
    /// final; Failed without a message gets a default one.
    /// </summary>
    public async Task<ConferenceRecordingTask?> SetStatus(string recordingId, int version, ConferenceRecordingModifiedStatus status, string? errorMessage = null, CancellationToken token = default)
    {
        var versionDoc = await GetVersion(recordingId, version, token);
        if (versionDoc == null)
            return null;

        if (TrySetStatus(versionDoc, status, errorMessage))
            await _modifiedRepository.UpdateAsync(versionDoc, token);
        return versionDoc;
    }

    /// <summary>
    /// Saves the result first; if SetResult leaves a non-null result, the recording is also
    /// refreshed when this version is both published and latest.
    /// </summary>
    public async Task<ConferenceRecordingTask?> UpdateResult(string recordingId, int version, RecordingSourceSnapshot result, CancellationToken token = default)
    {
        var versionDoc = await GetVersion(recordingId, version, token);
        if (versionDoc == null)
            return null;

        versionDoc.SetResult(result);
        await _modifiedRepository.UpdateAsync(versionDoc, token);
        if (versionDoc.Result != null)
            await TryUpdatePublishedRecording(recordingId, version, versionDoc, token);
        return versionDoc;
    }

    /// <summary>
    /// Sets the identifier whatever the task's status, and always writes.
    /// </summary>
    public async Task<ConferenceRecordingTask?> UpdateSpeechCoreRecordId(string recordingId, int version, string speechCoreRecordId, CancellationToken token = default)
    {
        var versionDoc = await GetVersion(recordingId, version, token);
        if (versionDoc == null)
            return null;

        versionDoc.SetSpeechCoreId(speechCoreRecordId);
        await _modifiedRepository.UpdateAsync(versionDoc, token);
        return versionDoc;
    }

    /// <summary>
    /// Returns whether the status changed, so callers skip the write when it did not. Example: a
    /// Published task asked for Canceled returns false and stays Published.
    /// </summary>
    private static bool TrySetStatus(ConferenceRecordingTask versionDoc, ConferenceRecordingModifiedStatus targetStatus, string? errorMessage)
    {
        if (IsTerminalStatus(versionDoc.Status))
            return false;

        switch (targetStatus)
        {
            case ConferenceRecordingModifiedStatus.Failed:
                versionDoc.SetStatus(targetStatus, errorMessage ?? "Edited version processing failed");
                return true;
            default:
                versionDoc.SetStatus(targetStatus, errorMessage);
                return true;
        }
    }

    private static bool IsTerminalStatus(ConferenceRecordingModifiedStatus status)
    {
        // Must stay the complement of NonTerminalStatuses and of the Queued/Running pair in
        // RevertToOriginal; a new status has to be added to the right side of each.
        return status is ConferenceRecordingModifiedStatus.Published
                         or ConferenceRecordingModifiedStatus.Failed
                         or ConferenceRecordingModifiedStatus.Canceled
                         or ConferenceRecordingModifiedStatus.Replaced;
    }

    private async Task SupersedeNonTerminalVersions(string recordingId, int exceptVersion, CancellationToken token)
    {
        // The store query picks queued and running tasks, and TrySetStatus checks the status again
        // in memory before each write.
        var versions = await _modifiedRepository.GetAll()
                                                .Where(x => x.RecordingId == recordingId
                                                            && x.Version != exceptVersion
                                                            && NonTerminalStatuses.Contains(x.Status))
                                                .ToListAsync(token);

        foreach (var version in versions)
        {
            if (!TrySetStatus(version, ConferenceRecordingModifiedStatus.Replaced, "Superseded by newer editor version"))
                continue;
            await _modifiedRepository.UpdateAsync(version, token);
        }
    }

    /// <summary>
    /// Changes the recording only when this version is both the published one and the latest; the
    /// filtered write's outcome is ignored, so a newer version created in between silently drops
    /// the update.
    /// </summary>
    private async Task TryUpdatePublishedRecording(string recordingId, int version, ConferenceRecordingTask versionDoc, CancellationToken token)
    {
        var recording = await _recordingsRepository.GetAll().FirstOrDefaultAsync(x => x.Id == recordingId, token);
        if (recording == null)
        {
            _logger.LogInformation("VideoEditor published result update skipped because recording was not found {RecordingId} {Version}", recordingId, version);
            return;
        }
        if (recording.PublishVersion != version)
            return;
        if (recording.LastOverallVersion != version)
        {
            _logger.LogInformation("VideoEditor published result update skipped because newer overall version exists {RecordingId} {Version} {LastOverallVersion}", recordingId, version, recording.LastOverallVersion);
            return;
        }

        recording.UpdatePublishedVersionResult(versionDoc);
        recording.ModifiedDate = DateTime.UtcNow;
        await _recordingsRepository.TryUpdateByFilter(recording, x => x.LastOverallVersion, version, token);
    }

    private static bool CanEditRecording(ConferenceRecording recording)
    {
        // Only recordings from the Dlp source with video content can be edited.
        return recording.Source == ConferenceRecordingSource.Dlp
               && recording.ContentType == ConferenceRecordingContentType.Video;
    }

    /// <summary>
    /// Ranges must be non-empty, without nulls, each with 0 &lt;= StartMs &lt; EndMs, sorted and
    /// not overlapping. Touching ranges pass: [0–1000] then [1000–2000] is valid, but [0–1500] then
    /// [1000–2000] fails as overlapping.
    /// </summary>
    private static void ValidateTimeRanges(RecordingTimeRange[] timeRanges)
    {
        ArgumentNullException.ThrowIfNull(timeRanges);
        if (timeRanges.Length == 0)
            throw new ArgumentException("At least one time range is required", nameof(timeRanges));
        if (timeRanges.Any(x => x == null))
            throw new ArgumentException("Time range cannot be null", nameof(timeRanges));
        foreach (var range in timeRanges)
        {
            if (range.StartMs < 0)
                throw new ArgumentException("Time range StartMs cannot be negative", nameof(timeRanges));
            if (range.EndMs < 0)
                throw new ArgumentException("Time range EndMs cannot be negative", nameof(timeRanges));
            if (range.EndMs <= range.StartMs)
                throw new ArgumentException("Time range EndMs must be greater than StartMs", nameof(timeRanges));
        }
        for (var i = 1; i < timeRanges.Length; i++)
        {
            var prev = timeRanges[i - 1];
            var current = timeRanges[i];
            if (prev.StartMs > current.StartMs)
                throw new ArgumentException("Time ranges must be sorted by StartMs", nameof(timeRanges));
            // Only neighbours are compared, which is enough once the order is checked, because
            // sorted ranges that do not overlap their neighbour cannot overlap any later one.
            if (prev.EndMs > current.StartMs)
                throw new ArgumentException("Time ranges must not overlap", nameof(timeRanges));
        }
    }

    private readonly ILogger<RecordingVideoEditorService> _logger;
    private readonly IExtendedRepository<ConferenceRecordingTask> _modifiedRepository;
    private readonly IExtendedRepository<ConferenceRecording> _recordingsRepository;
    /// <summary>
    /// Used in the store query of SupersedeNonTerminalVersions; the complement of IsTerminalStatus.
    /// </summary>
    private static readonly ConferenceRecordingModifiedStatus[] NonTerminalStatuses =
    [
        ConferenceRecordingModifiedStatus.Queued,
        ConferenceRecordingModifiedStatus.Running,
    ];
}
