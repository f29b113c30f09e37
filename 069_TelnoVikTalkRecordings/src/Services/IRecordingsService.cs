/*
 * Declares the main recording service: uploading video and audio, searching and fetching
 * recordings, soft deletion with restore and hard deletion, metadata and access updates,
 * downloads, and the live lifecycle from creation and start through prolongation to stop, cancel
 * or error. Lookups come both scoped by domain id and unscoped, by key, id, conference or room.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Files;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Pagination;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Models;
using TelnoVik.Talk.Resources.Access.LinkAccess;

namespace TelnoVik.Talk.Recordings.Services;

public interface IRecordingsService
{
    Task UploadRecordingVideo(UserDomain domain, ConferenceRecording recording, Stream videoFile);
    Task UploadAudioZip(UserDomain domain, ConferenceRecording recording, Stream audioZipFile);
    Task MarkAudioNotCaptured(string? recordingKey);

    Task<ConferenceRecording[]> GetUserRecordings(UserRecordingsSearchRequest request);
    Task<ConferenceRecording[]> GetDomainRecordings(RecordingsSearchRequestV1 request);
    /// <summary>
    /// Differs from the V1 overload by request type, and returns a protected page instead of a
    /// plain array.
    /// </summary>
    Task<ProtectedPage<ConferenceRecording>> GetDomainRecordings(RecordingsSearchRequestV2 request);
    Task<IReadOnlyList<ConferenceRecording>> ListForAssistant(AiAssistantRecordingsListRequest request);
    /// <summary>
    /// Paged by a nullable page token string plus a top count of items.
    /// </summary>
    Task<ProtectedPage<ConferenceRecording>> GetAccessibleRoomRecordings(string domainId, string roomName, UserRef user, string? pageTokenString, int top);
    /// <summary>
    /// includeRemoved defaults to false, and the nullable result allows for no match.
    /// </summary>
    Task<ConferenceRecording?> GetByKey(string domainId, string recordingKey, bool includeRemoved = false);
    /// <summary>
    /// The attribute message steers callers to the domain-scoped overload.
    /// </summary>
    [Obsolete("Use GetByKey(string domainId, string recordingKey, bool includeRemoved = false) instead")]
    Task<ConferenceRecording?> GetByKey(string? recordingKey);

    Task<ConferenceRecording[]> GetByKeys(string domainId, string[] recordingsKeys, bool includeRemoved = false);

    /// <summary>
    /// Unscoped overload that takes keys only, without the removed-records option.
    /// </summary>
    Task<ConferenceRecording[]> GetByKeys(string[] recordingsKeys);

    Task<IReadOnlyCollection<ConferenceRecording>> GetByConferenceKey(string domainId, string conferenceKey, CancellationToken token = default);

    Task<ConferenceRecording?> GetById(string recordingId, bool includeRemoved = false, CancellationToken token = default);

    Task<IEnumerable<ConferenceRecording>> GetByIds(IEnumerable<string> recordingIds, bool includeRemoved = false, CancellationToken token = default);

    /// <summary>
    /// DeleteRecording records the remover as an Owner, while HardDeleteRecording takes only the
    /// recording, with no domain or actor.
    /// </summary>
    Task DeleteRecording(UserDomain domain, ConferenceRecording recording, Owner removedBy);
    Task HardDeleteRecording(ConferenceRecording recording);
    /// <summary>
    /// Receives ConferenceRecordingTask versions, the type that the video editor service returns
    /// for its versions.
    /// </summary>
    Task DeleteAudioTrack(ConferenceRecording recording, UserDomain domain, IReadOnlyCollection<ConferenceRecordingTask> versions);
    /// <summary>
    /// take sets the batch size of one call, and beforeDate is the cutoff.
    /// </summary>
    Task<IReadOnlyList<ConferenceRecording>> GetRecordingsForAudioCleanup(DateTime beforeDate, int take, CancellationToken cancellationToken = default);
    Task RestoreRecording(UserDomain domain, ConferenceRecording recording);

    Task UpdateInfo(ConferenceRecording recording, ConferenceRecordingUpdateParams p, Owner owner);
    Task UpdateVideoProcessingInfo(UserDomain domain, ConferenceRecording recording);
    Task UpdateAudioProcessingInfo(UserDomain domain, ConferenceRecording recording);

    /// <summary>
    /// Download and DownloadAudio return streams synchronously, while DownloadPreview is async;
    /// Download also takes a VideoMediaQuality.
    /// </summary>
    Stream Download(UserDomain domain, ConferenceRecording recording, VideoMediaQuality quality);
    Stream DownloadAudio(UserDomain domain, ConferenceRecording recording);
    Task<DownloadFileResult> DownloadPreview(UserDomain domain, ConferenceRecording recording);

    /// <summary>
    /// CreateRecording and StartRecording take the same StartRecordingParams, and both return the
    /// resulting recording.
    /// </summary>
    Task<ConferenceRecording> CreateRecording(StartRecordingParams p);
    Task<ConferenceRecording> StartRecording(StartRecordingParams p);
    Task MarkRecordingAsStopped(ConferenceRecording recording);
    Task<ConferenceRecording?> GetActiveRecording(UserDomain domain, string roomName, string? sessionHall = null);
    /// <summary>
    /// CancelRecording reports its outcome as a bool and takes an optional error message, whereas
    /// MoveToErrorRecording requires both an error code and a message.
    /// </summary>
    Task<bool> CancelRecording(string recordingId, string? errorMessage, CancellationToken token = default);
    Task MoveToErrorRecording(string recordingId, string errorCode, string errorMessage);

    Task ProlongateRecording(string domainId, string recordingKey);

    /// <summary>
    /// domainId is nullable and both range bounds are optional; the result is an int total.
    /// </summary>
    Task<int> CountRecordingDuration(string? domainId, DateTime? start = null, DateTime? end = null);
    Task<int> GetAllActiveRecordingCount(string domainId);
    Task<ConferenceRecording[]> GetActiveRecordingsByRoomNames(string domainId, string[] roomNames, bool includeSessionHalls);

    Task UploadCompleted(ConferenceRecording recording);

    /// <summary>
    /// Takes the candidate keys along with the user and returns a string array of keys.
    /// </summary>
    Task<string[]> GetOnlyAccessibleForUserRecordingKeys(string domainId, UserRef user, string[] recordingKeys);

    Task UpdateAccessSettings(string recordingId, string[] newUserIds, ResourceLinkAccess linkAccess);

    Task UpdateImmutable(Owner modifier, string recordingId, bool value);

    /// <summary>
    /// Unlike GetByKey, returns a non-nullable recording.
    /// </summary>
    Task<ConferenceRecording> EnsureByKey(string domainId, string recordingKey);

    /// <summary>
    /// The nullable int result matches IRecordingsStorageStatisticsService.GetRecordingsFreeSpace.
    /// </summary>
    Task<int?> GetRecordingsFreeSpace(UserDomain domain);
}
