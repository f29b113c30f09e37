/*
 * Models one conference recording as a persisted aggregate: who made it and where, its media files
 * and qualities, link access, removal state and edit versions. Factories create it in the
 * Recording status. The upload path then calls UploadVideoRecordingResult or
 * UploadAudioRecordingResult, UploadCompleted moves it to Processing, and UpdateProcessingStatus
 * or UpdateProcessingStatusAudio finish it as Complete; MoveToError can step in from any status.
 * Edited versions come from ConferenceRecordingTask results, with EnsureOriginalSnapshot,
 * MoveToNewOverallVersion, ApplyPublishedVersion and ResetToOriginal managing the version numbers.
 * Most setters are private or internal, so state changes go through these methods.
 */
using System.Diagnostics.CodeAnalysis;

using Backyard.Data;

using MongoDB.Bson.Serialization.Attributes;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Common.Data.Media;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Resources;
using TelnoVik.Talk.Resources.Access.LinkAccess;

namespace TelnoVik.Talk.Recordings.Domain;

public class ConferenceRecording : IResource, IResourceLinkAccessible, IHasPrimaryKey<string>
{
    /// <summary>
    /// Stored under the BSON element linkAccess and read through LinkAccess, which handles the case
    /// where it is null.
    /// </summary>
    [BsonElement("linkAccess")]
    internal ResourceLinkAccess? _linkAccess;

    /// <summary>
    /// Private parameterless constructor marked for the BSON serializer, so only deserialization
    /// uses it.
    /// </summary>
    [UsedAsBsonConstructorAttribute]
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    private ConferenceRecording()
    {
    }

    /// <summary>
    /// Initialises every stored field for a new recording. Duration starts at 0 and Qualities
    /// empty, CreatedDate and LastActivityDate share one UTC timestamp, and link access always
    /// starts Restricted whatever the other arguments are. A null uniqueKey is replaced by
    /// IdGenerator.Generate(20).
    /// </summary>
    internal ConferenceRecording(
        UserRef createBy,
        string? domainId,
        string? roomName,
        string title,
        string description,
        UserRef[] moderators,
        MediaUploadStatus uploadStatus,
        ConferenceRecordingParticipant[] participant,
        string? sessionHall = null,
        string? streamKey = null,
        string? streamDomain = null,
        string? conferenceKey = null,
        ConferenceRecordingSource source = ConferenceRecordingSource.Talk,
        ConferenceRecordingContentType contentType = ConferenceRecordingContentType.Video,
        string? uniqueKey = null,
        string? originalFileName = null,
        bool immutable = false
        )
    {
        UploadStatus = uploadStatus;
        Duration = 0;
        RoomName = roomName;
        SessionHall = sessionHall;
        DomainId = domainId;
        Title = title;
        Description = description;
        ConferenceKey = conferenceKey;
        CreatedBy = createBy;
        CreatedDate = DateTime.UtcNow;
        LastActivityDate = CreatedDate;
        UniqueKey = uniqueKey ?? IdGenerator.Generate(20);
        Qualities = Array.Empty<VideoMediaQuality>();
        Moderators = moderators;
        Participants = participant;
        StreamKey = streamKey;
        StreamDomain = streamDomain;
        Source = source;
        ContentType = contentType;
        _linkAccess = new ResourceLinkAccess(ResourceLinkAccessScope.Restricted);
        OriginalFileName = originalFileName;
        Immutable = immutable;
    }

    public string Key => UniqueKey;

    /// <summary>
    /// When _linkAccess is null, a new object is built on every read from the obsolete
    /// AllowAnonymousAccess flag: true gives scope Any and false gives Restricted. This fallback is
    /// not written back into _linkAccess.
    /// </summary>
    public ResourceLinkAccess LinkAccess => _linkAccess ?? new ResourceLinkAccess(AllowAnonymousAccess ? ResourceLinkAccessScope.Any : ResourceLinkAccessScope.Restricted);

    public string Title { get; private set; }

    public string Description { get; private set; }

    public string? RoomName { get; private set; }

    public ConferenceRecordingSource Source { get; private set; }

    public ConferenceRecordingContentType ContentType { get; private set; }

    public string SessionHall { get; private set; }

    public string? DomainId { get; private set; }

    public MediaSize? FrameSize { get; private set; }

    public int Duration { get; private set; }

    public MediaUploadStatus UploadStatus { get; internal set; }

    public ConferenceRecordingParticipant[] Participants { get; private set; } = Array.Empty<ConferenceRecordingParticipant>();

    /// <summary>
    /// Computed on each read by filtering Participants on IsOffline; it is not stored separately.
    /// </summary>
    public ConferenceRecordingParticipant[] OnlineParticipants => Participants.Where(participant => !participant.IsOffline).ToArray();

    public UserRef[] Moderators { get; private set; } = Array.Empty<UserRef>();

    public VideoMediaQuality[] Qualities { get; private set; } = Array.Empty<VideoMediaQuality>();

    public int Progress { get; private set; }

    public long? StorageSize { get; private set; }

    public ImageMediaInfo? PreviewImage { get; private set; }

    public bool IsRemoved { get; internal set; }

    public DateTime? RemovedDate { get; internal set; }

    public Owner RemovedBy { get; private set; }

    public UserRef CreatedBy { get; private set; }

    public Owner ModifyBy { get; private set; }

    public DateTime CreatedDate { get; internal set; }

    public DateTime? ModifiedDate { get; internal set; }

    public DateTime LastActivityDate { get; internal set; }

    public int CommentsCount { get; private set; }

    /// <summary>
    /// Consulted by LinkAccess only when _linkAccess is null.
    /// </summary>
    [Obsolete("Обратная совместимость. Для изменения доступа по ссылке используй LinkAccess")]
    public bool AllowAnonymousAccess { get; set; }

    public bool AudioEmpty { get; private set; }

    public long AudioFileLength { get; private set; }

    public string? AudioFilePath { get; private set; }

    public DateTime? CommentsTillDate { get; set; }

    public string? ConferenceKey { get; set; }

    public EditedRecordingVersion? EditedRecordingVersion { get; private set; }

    public string? ErrorCode { get; private set; }

    public string? ErrorMessage { get; private set; }

    public string? FilePath { get; private set; }

    public string? HostAddress { get; set; }

    public string Id { get; private set; } = null!;

    public int? LastOverallVersion { get; private set; }

    public int? PublishVersion { get; private set; }

    public string? StreamDomain { get; set; }

    public string? StreamKey { get; set; }

    public string UniqueKey { get; private set; }

    public string[]? UserIds { get; set; }

    public string? OriginalFileName { get; set; }

    public bool Immutable { get; set; }

    /// <summary>
    /// Public entry for live recordings. It always starts in Recording, with source Talk and no
    /// unique key, so the constructor generates one.
    /// </summary>
    public static ConferenceRecording Create(
        UserRef author,
        string? domainId,
        string? roomName,
        string title,
        string description,
        UserRef[] moderators,
        ConferenceRecordingParticipant[] participants,
        string? sessionHall = null,
        string? streamKey = null,
        string? streamDomain = null,
        string? conferenceKey = null,
        ConferenceRecordingContentType contentType = ConferenceRecordingContentType.Video,
        bool immutable = false
        )
    {
        return Create(author, domainId, roomName, title, description, moderators,
                      MediaUploadStatus.Recording, participants, sessionHall, streamKey,
                      streamDomain, conferenceKey, contentType: contentType,
                      immutable: immutable);
    }

    /// <summary>
    /// создаются через выгрузку кнопкой
    /// </summary>
    public static ConferenceRecording CreateExternal(string? uniqueKey,
                                                     UserRef author,
                                                     string domainId,
                                                     string title,
                                                     ConferenceRecordingContentType contentType,
                                                     string filePath,
                                                     long fileLength,
                                                     int? duration,
                                                     string? conferenceKey = null)
    {
        // External uploads have no room, description, moderators or participants, and the title
        // also serves as the original file name.
        var recording = Create(
            author,
            domainId,
            null,
            title,
            string.Empty,
            Array.Empty<UserRef>(),
            MediaUploadStatus.Recording,
            Array.Empty<ConferenceRecordingParticipant>(),
            contentType: contentType,
            uniqueKey: uniqueKey,
            originalFileName: title,
            conferenceKey: conferenceKey,
            source: ConferenceRecordingSource.External);

        // A null duration keeps the constructor's 0.
        if (duration != null)
            recording.Duration = duration.Value;

        // The new record is in Recording, a status UploadVideoRecordingResult accepts. Only Video
        // and Audio are handled; any other content type throws before UploadCompleted runs.
        switch (contentType)
        {
        case ConferenceRecordingContentType.Video:
            recording.UploadVideoRecordingResult(filePath);
            break;
        case ConferenceRecordingContentType.Audio:
            recording.UploadAudioRecordingResult(filePath, fileLength);
            break;
        default:
            throw new ArgumentOutOfRangeException(nameof(contentType), contentType, null);
        }

        // Moves the external recording straight to Processing, so it comes back ready for
        // UpdateProcessingStatus or UpdateProcessingStatusAudio.
        recording.UploadCompleted();
        return recording;
    }

    /// <summary>
    /// Full factory exposing every constructor option. It is internal, so callers outside the
    /// assembly use Create or CreateExternal.
    /// </summary>
    internal static ConferenceRecording Create(
        UserRef author,
        string? domainId,
        string? roomName,
        string title,
        string description,
        UserRef[] moderators,
        MediaUploadStatus uploadStatus,
        ConferenceRecordingParticipant[] participants,
        string? sessionHall = null,
        string? streamKey = null,
        string? streamDomain = null,
        string? conferenceKey = null,
        ConferenceRecordingSource source = ConferenceRecordingSource.Talk,
        ConferenceRecordingContentType contentType = ConferenceRecordingContentType.Video,
        string? uniqueKey = null,
        string? originalFileName = null,
        bool immutable = false
        )
    {
        return new ConferenceRecording(
            author,
            domainId,
            roomName,
            title,
            description,
            moderators,
            uploadStatus,
            participants,
            sessionHall,
            streamKey,
            streamDomain,
            conferenceKey,
            source,
            contentType,
            uniqueKey,
            originalFileName,
            immutable);
    }

    /// <summary>
    /// Requires a task with a Result. It builds the edited snapshot from that result, which throws
    /// if the result has no file path, and records the task's version as published.
    /// </summary>
    public void ApplyPublishedVersion(ConferenceRecordingTask task)
    {
        if (task.Result == null)
            throw new InvalidOperationException("Modified version has no result to publish");

        EditedRecordingVersion = Domain.EditedRecordingVersion.Create(task);
        PublishVersion = task.Version;
        LastActivityDate = DateTime.UtcNow;
    }

    /// <summary>
    /// Makes sure version numbers exist before editing: a null LastOverallVersion becomes 0, and a
    /// null PublishVersion takes that value. For example, both null gives 0 and 0, while
    /// LastOverallVersion 3 with a null PublishVersion gives PublishVersion 3. Values already set
    /// are left alone. Task versions start at 1, so 0 marks the unedited recording.
    /// </summary>
    public void EnsureOriginalSnapshot()
    {
        var originalVersion = LastOverallVersion ?? 0;
        LastOverallVersion = originalVersion;
        PublishVersion ??= originalVersion;
    }

    /// <summary>
    /// Rejects 0 and negative values, the same lower bound that ConferenceRecordingTask.Create
    /// enforces.
    /// </summary>
    public void MoveToNewOverallVersion(int version)
    {
        if (version < 1)
            throw new ArgumentOutOfRangeException(nameof(version), version, "Version must be greater than zero.");

        LastOverallVersion = version;
    }

    /// <summary>
    /// Clears only PublishVersion; EditedRecordingVersion and LastOverallVersion are kept.
    /// </summary>
    public void ResetToOriginal()
    {
        PublishVersion = null;
        LastActivityDate = DateTime.UtcNow;
    }

    /// <summary>
    /// Rebuilds the snapshot the same way ApplyPublishedVersion does, but leaves PublishVersion
    /// unchanged.
    /// </summary>
    public void UpdatePublishedVersionResult(ConferenceRecordingTask task)
    {
        if (task.Result == null)
            throw new InvalidOperationException("Modified version has no result to apply");

        EditedRecordingVersion = Domain.EditedRecordingVersion.Create(task);
        LastActivityDate = DateTime.UtcNow;
    }

    /// <summary>
    /// True if any of three tests passes: the user is the creator, the link access scope is any
    /// value other than the enum's default, or UserIds contains the user. A null CreatedBy or
    /// UserIds only fails its own test.
    /// </summary>
    public bool IsAccessibleToUser(string userId)
    {
        return CreatedBy?.Id == userId
               || LinkAccess.Scope != default(ResourceLinkAccessScope)
               || UserIds?.Contains(userId) == true;
    }

    public bool IsCanBeRemovedByAdministrator()
        => !Immutable && UploadStatus == MediaUploadStatus.Complete;

    /// <summary>
    /// Counts as a stream if either stream field is non-empty.
    /// </summary>
    public bool IsStream() => !string.IsNullOrEmpty(StreamKey) || !string.IsNullOrEmpty(StreamDomain);

    public bool IsExternal() => Source == ConferenceRecordingSource.External;

    /// <summary>
    /// Soft delete that only flags and timestamps the removal; LastActivityDate is not touched.
    /// </summary>
    public void MarkAsRemoved(Owner whoRemoved)
    {
        IsRemoved = true;
        RemovedBy = whoRemoved;
        RemovedDate = DateTime.UtcNow;
    }

    /// <summary>
    /// Allowed in any status. UploadVideoRecordingResult accepts Error, so a failed recording can
    /// receive a new video file.
    /// </summary>
    public void MoveToError(string errorCode, string errorMessage)
    {
        UploadStatus = MediaUploadStatus.Error;
        ErrorCode = errorCode;
        ErrorMessage = errorMessage;
        LastActivityDate = DateTime.UtcNow;
    }

    public void SetAudioFilePath(string? path)
    {
        AudioFilePath = path;
    }

    public void UpdateProcessingStatus(VideoMediaQuality[] qualities, ImageMediaInfo? previewImage, MediaSize frameSize, int duration, bool completed)
    {
        // Keeps the current Progress.
        UpdateProcessingStatus(Progress, qualities, previewImage, frameSize, duration, completed);
    }

    /// <summary>
    /// Valid only while Processing, the status set by UploadCompleted. When completed is true the
    /// status becomes Complete before the fields are written, so a further call then throws.
    /// StorageSize is recalculated only when qualities is non-null; otherwise the previous value
    /// stays.
    /// </summary>
    public void UpdateProcessingStatus(int progress, VideoMediaQuality[]? qualities, ImageMediaInfo? previewImage, MediaSize frameSize, int duration, bool completed)
    {
        if (UploadStatus != MediaUploadStatus.Processing)
            throw new InvalidOperationException($"Нельзя выполнить операцию в этом статусе записи: {UploadStatus}");
        if (completed)
            UploadStatus = MediaUploadStatus.Complete;

        Progress = progress;

        Qualities = qualities!;
        if (Qualities != null)
            StorageSize = RecordingExtensions.CalcStorageSize(Qualities);

        PreviewImage = previewImage;
        FrameSize = frameSize;
        Duration = duration;
    }

    /// <summary>
    /// Audio counterpart with the same Processing precondition, but it writes only Duration.
    /// </summary>
    public void UpdateProcessingStatusAudio(int duration, bool completed)
    {
        if (UploadStatus != MediaUploadStatus.Processing)
            throw new InvalidOperationException($"Нельзя выполнить операцию в этом статусе записи: {UploadStatus}");

        if (completed)
            UploadStatus = MediaUploadStatus.Complete;

        Duration = duration;
    }

    /// <summary>
    /// An empty path throws as well. Unlike the video method, this one does not check the upload
    /// status.
    /// </summary>
    public void UploadAudioRecordingResult(string audioFilePath, long fileLength)
    {
        if (string.IsNullOrEmpty(audioFilePath))
            throw new ArgumentNullException(nameof(audioFilePath));

        AudioFilePath = audioFilePath;
        AudioFileLength = fileLength;
    }

    /// <summary>
    /// Starts the Processing stage that both UpdateProcessingStatus methods require.
    /// </summary>
    public void UploadCompleted()
    {
        UploadStatus = MediaUploadStatus.Processing;
        LastActivityDate = DateTime.UtcNow;
    }

    /// <summary>
    /// Accepted only in Recording, Waiting or Error. The status itself stays unchanged;
    /// UploadCompleted is what moves it on.
    /// </summary>
    public void UploadVideoRecordingResult(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
            throw new ArgumentNullException(nameof(filePath));
        if (UploadStatus != MediaUploadStatus.Recording && UploadStatus != MediaUploadStatus.Waiting && UploadStatus != MediaUploadStatus.Error)
            throw new InvalidOperationException($"Нельзя загрузить запись, т.к. она находится в неверном статусе: {UploadStatus}");
        FilePath = filePath;
    }

    /// <summary>
    /// Duration is treated as seconds: a 120-second recording created at 10:00:00 gives 10:02:10.
    /// </summary>
    public DateTime GetApproximateCommentsTillDate()
    {
        return CreatedDate.AddSeconds(Duration).AddSeconds(10); // оставляем небольшой запас
    }
}
