/*
 * Manages conference recording documents in a MongoDB-backed repository across their life:
 * starting and stopping recording, uploading video and audio to file storage, following
 * transcoding progress, soft and hard deletion, access settings and filtered or paged searches.
 * Most methods read or update ConferenceRecording documents through _recordingsRepository, then
 * publish domain events through _messageSender. Start, stop and ready also notify the DLP sender,
 * and ready notifies the webhook sender as well. Storage size statistics go down on soft delete
 * and up on restore and on finished processing, for non-external recordings only. Keep-alive calls
 * are buffered in a batching processor that pushes LastActivityDate forward, and Dispose releases
 * that processor. File locations come from GetVideoStorage and GetAudioStorage, which switch to
 * exported storage types for external recordings.
 */
using System.Linq.Expressions;

using Backyard;
using Backyard.Barrel.Integration;
using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Data.MongoDb;
using Backyard.Files;
using Backyard.Files.Barrel;
using Backyard.Messaging;
using MongoDB.Bson;
using MongoDB.Driver;
using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Broadcasting.Executors.Recordings;
using TelnoVik.Talk.Broadcasting.Pull.Executors.Recordings;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;
using TelnoVik.Talk.Chat;
using TelnoVik.Talk.Common.Data.Media;
using TelnoVik.Talk.Common.Date;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.Common.Pagination;
using TelnoVik.Talk.Common.Pagination.HashEvaluator;
using TelnoVik.Talk.Dlp.EventsProducers;
using TelnoVik.Talk.FileStorage;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.UserDomains.UsersFeatures;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Dlp;
using TelnoVik.Talk.Recordings.Events;
using TelnoVik.Talk.Recordings.Events.Websockets;
using TelnoVik.Talk.Recordings.Exceptions;
using TelnoVik.Talk.Recordings.Extensions;
using TelnoVik.Talk.Recordings.Models;
using TelnoVik.Talk.Recordings.Webhooks;
using TelnoVik.Talk.Resources;
using TelnoVik.Talk.Resources.Access;
using TelnoVik.Talk.Resources.Access.LinkAccess;
using TelnoVik.Talk.Resources.Services;
using TelnoVik.Talk.Rooms.Statistics.Services;
using TelnoVik.Talk.Rooms.Utils;
using TelnoVik.Talk.UserRoles.WebService.Api.Resources;
using TelnoVik.Talk.UserRoles.WebService.Client;

namespace TelnoVik.Talk.Recordings.Services;

/// <summary>
/// Implements IDisposable because the constructor creates a batching processor that this class
/// owns, and Dispose must release it.
/// </summary>
internal class RecordingsService : IRecordingsService, IDisposable
{
    /// <summary>
    /// Look-back window for GetAllActiveRecordingCount. Only recordings created within the last 24
    /// hours count as active, so a recording left in Recording status drops out of that count after
    /// a day.
    /// </summary>
    private readonly TimeSpan _periodActiveRecordingCountStat = TimeSpan.FromHours(24);
    /// <summary>
    /// Default look-back for CountRecordingDuration when no start is given: 30 days before now,
    /// moved back to the start of that day by StartOfDay.
    /// </summary>
    private readonly TimeSpan _periodRecordingDurationStat = TimeSpan.FromDays(30);

    /// <summary>
    /// modifiedRecordingsRepository is optional. When it is null, HardDeleteFromStorage skips the
    /// edited versions of a recording entirely.
    /// </summary>
    public RecordingsService(
        IFileStorageFactory storageFactory,
        IExtendedRepository<ConferenceRecording> recordingsRepository,
        IChatService chatService,
        IRecordingsPullExecutor pullBroadcastingExecutor,
        IUsersFeaturesService features,
        IUsersService users,
        ILogger<RecordingsService> logger,
        IMessageSender messageSender,
        IRecordingsStorageStatisticsService storageStatisticsService,
        IRoomStatisticsService roomStatisticsService,
        IUserDomainsService userDomainsService,
        IUserRolesWebServiceClient userRolesWebServiceClient,
        IDlpRecordingEventsSender dlpRecordingEventsSender,
        IPaginationService<ConferenceRecording> paginationService,
        IWebhooksRecordingSender webhooksRecordingEventsSender,
        IExtendedRepository<ConferenceRecordingTask>? modifiedRecordingsRepository = default)
    {
        _storageFactory = storageFactory;
        _recordingsRepository = recordingsRepository;
        _chatService = chatService;
        _pullBroadcastingExecutor = pullBroadcastingExecutor;
        _logger = logger;
        _messageSender = messageSender;
        _features = features;
        _users = users;
        _storageStatisticsService = storageStatisticsService;
        _roomStatisticsService = roomStatisticsService;
        _userDomainsService = userDomainsService;
        _userRolesWebServiceClient = userRolesWebServiceClient;
        _dlpRecordingEventsSender = dlpRecordingEventsSender;
        _paginationService = paginationService;
        _webhooksRecordingEventsSender = webhooksRecordingEventsSender;
        _modifiedRecordingsRepository = modifiedRecordingsRepository;

        // Buffers ProlongateRecording calls per recording id and hands them to
        // RecordingActivityBatchProcess in batches, using a 20-second period. The other arguments
        // are passed through to the processor unchanged.
        _recordingBatching = new Common.DbEntitiesBatchingProcessor<ConferenceRecording>(RecordingActivityBatchProcess, TimeSpan.FromSeconds(20), true, logger);
    }

    /// <summary>
    /// Tags this service for the shared resource services as the handler of recordings.
    /// </summary>
    public ResourceType ResourceType => ResourceType.Recording;

    /// <summary>
    /// Stores the finished video file and saves its path. If the recording is still marked as
    /// Recording, it is stopped first, so stop events and participant statistics are produced
    /// before the path is written.
    /// </summary>
    public async Task UploadRecordingVideo(UserDomain domain, ConferenceRecording recording, Stream videoFile)
    {
        if (recording.UploadStatus == MediaUploadStatus.Recording)
        {
            // На случай если микросервис не остановил запись, эмулируем остановку
            await MarkRecordingAsStopped(recording);
        }

        // Each upload goes into a new random 15-character folder, and the document's FilePath is
        // then replaced with the new path.
        var barrelPath = $"{IdGenerator.Generate(15)}/recording.mp4";

        _logger.LogInformation("Загрузка видео-файла {FilePath} в баррель", barrelPath);
        var fileInfo = await _storageFactory
                             .GetStorage(domain, FileStorageType.Recording)
                             .UploadFileAsync(videoFile, barrelPath);

        // The entity method records the stored path in memory. Only FilePath is written back
        // below, so any other field the method changes in memory is not persisted here.
        recording.UploadVideoRecordingResult(fileInfo.FilePath);
        await _recordingsRepository.FindOneAndUpdate(
            c => c.Id == recording.Id,
            new Dictionary<Expression<Func<ConferenceRecording, object>>, object>
            {
                {x => x.FilePath, recording.FilePath}
            });
    }

    /// <summary>
    /// Stores the zip of audio tracks in audio storage and saves its path and size on the document.
    /// </summary>
    public async Task UploadAudioZip(UserDomain domain, ConferenceRecording recording, Stream audioZipFile)
    {
        var barrelPath = $"{IdGenerator.Generate(15)}/audio.zip";

        _logger.LogInformation("Загрузка аудио-файла {FilePath} в баррель", barrelPath);
        var storage = _storageFactory.GetStorage(domain, FileStorageType.Audio);
        // Captured only for the zero-size warning below. Comparing it with the position after the
        // upload shows whether the stream was read at all.
        var positionBeforeUpload = audioZipFile.Position;
        var fileInfo = await storage.UploadFileAsync(audioZipFile, barrelPath);

        recording.UploadAudioRecordingResult(fileInfo.FilePath, fileInfo.Size);
        // A zero-size result is still recorded and saved. It is only logged as a warning, with the
        // stream length and both positions, to aid diagnosis.
        if (fileInfo.Size == 0)
        {
            var positionAfterUpload = audioZipFile.Position;
            _logger.LogWarning("Архив со звуковыми дорожками имеет нулевую длину. " +
                               "Запись {recordingId}. " +
                               "Размер из потока: {streamLength}. " +
                               "Позиция в потоке до: {positionBeforeUpload}." +
                               "Позиция в потоке после: {positionAfterUpload}.", recording.Id, audioZipFile.Length, positionBeforeUpload, positionAfterUpload);
        }

        // Path and length are written in one update so they stay consistent. DownloadAudio treats
        // a length of 0 as missing size data and refuses to serve the file.
        await _recordingsRepository.FindOneAndUpdate(
            c => c.Id == recording.Id,
            new Dictionary<Expression<Func<ConferenceRecording, object>>, object>
            {
                {x => x.AudioFilePath, recording.AudioFilePath},
                {x => x.AudioFileLength, recording.AudioFileLength}
            });
    }

    /// <summary>
    /// Finds the recording by UniqueKey rather than Id. Setting AudioEmpty to true takes it out of
    /// GetRecordingsForAudioCleanup, which requires AudioEmpty == false.
    /// </summary>
    public async Task MarkAudioNotCaptured(string recordingKey)
    {
        await _recordingsRepository.FindOneAndUpdate(
            c => c.UniqueKey == recordingKey,
            new Dictionary<Expression<Func<ConferenceRecording, object>>, object>
            {
                {x => x.AudioEmpty, true}
            });
    }

    /// <summary>
    /// Returns every recording created by one user in a half-open date range. A recording created
    /// exactly at EndDate is excluded, while one created exactly at BeginDate is included. Removed
    /// recordings are not filtered out here.
    /// </summary>
    public async Task<ConferenceRecording[]> GetUserRecordings(UserRecordingsSearchRequest request)
    {
        Expression<Func<ConferenceRecording, bool>> filter = x => x.CreatedBy.Id == request.UserId;

        filter = filter.And(x => x.CreatedDate >= request.BeginDate && x.CreatedDate < request.EndDate);

        return await _recordingsRepository
                     .GetAll()
                     .Where(filter)
                     .ToArrayAsync();
    }

    /// <summary>
    /// Offset-paged search over domain recordings. The filters are built with inverted dates,
    /// sorted by OrderMode, then Skip/Top are applied.
    /// </summary>
    public async Task<ConferenceRecording[]> GetDomainRecordings(RecordingsSearchRequestV1 request)
    {
        // When BuildFilters runs to the end, it always yields the not-removed filter last. The
        // list is therefore never empty, and Aggregate below, which has no seed, does not throw.
        var filters = await BuildFilters(request, true).ToListAsync();

        // Folds the filters into one conjunction. For filters a, b and c the steps give b.And(a),
        // then c.And(b.And(a)), so all of them must match.
        var totalFilter = filters
                          .Aggregate((totalFilter, currentFilter) => currentFilter.And(totalFilter));

        var recordings = _recordingsRepository
                         .GetAll()
                         .Where(totalFilter);

        // An OrderMode outside the five handled values throws before any query runs.
        recordings = request.OrderMode switch
                     {
                         RecordingsOrderMode.ByTitle     => recordings.OrderBy(r => r.Title),
                         RecordingsOrderMode.ByTimeNewFirst  => recordings.OrderByDescending(r => r.CreatedDate),
                         RecordingsOrderMode.ByTimeOldFirst  => recordings.OrderBy(r => r.CreatedDate),
                         RecordingsOrderMode.BySizeBigFirst   => recordings.OrderByDescending(r => r.StorageSize),
                         RecordingsOrderMode.BySizeSmallFirst => recordings.OrderBy(r => r.StorageSize),
                         _                                 => throw new ArgumentOutOfRangeException(nameof(request.OrderMode), request.OrderMode, null)
                     };

        // Skip and Top are applied after sorting, so paging is stable only as long as the sort key
        // orders rows consistently between calls.
        recordings = recordings.Skip(request.Skip).Take(request.Top);

        return await recordings.ToArrayAsync();
    }

    /// <summary>
    /// Token-based paging over domain recordings. The combined filter and the sort member chosen by
    /// OrderMode go to GetPage, which builds the page token for that member.
    /// </summary>
    public async Task<ProtectedPage<ConferenceRecording>> GetDomainRecordings(RecordingsSearchRequestV2 request)
    {
        // The pagination ORs its filters, so the request's filters go to it combined into one.
        var filters = new List<Expression<Func<ConferenceRecording, bool>>>
        {
            (await BuildFilters(request, invertDates: false).ToListAsync())
                .Aggregate((totalFilter, currentFilter) => currentFilter.And(totalFilter))
        };

        var recordingsQuery = _recordingsRepository
                              .GetAll();

        // Each branch passes the member it sorts by together with a direction. true means
        // ascending: alphabetical, oldest first or smallest first. false gives newest or biggest
        // first.
        return request.OrderMode switch
               {
                   RecordingsOrderMode.ByTitle     => await GetPage(recordingsQuery, request.PageTokenString, r => r.Title, request.Top, true, filters),
                   RecordingsOrderMode.ByTimeNewFirst  => await GetPage(recordingsQuery, request.PageTokenString, r => r.CreatedDate, request.Top, false, filters),
                   RecordingsOrderMode.ByTimeOldFirst  => await GetPage(recordingsQuery, request.PageTokenString, r => r.CreatedDate, request.Top, true, filters),
                   RecordingsOrderMode.BySizeBigFirst   => await GetPage(recordingsQuery, request.PageTokenString, r => r.StorageSize, request.Top, false, filters),
                   RecordingsOrderMode.BySizeSmallFirst => await GetPage(recordingsQuery, request.PageTokenString, r => r.StorageSize, request.Top, true, filters),
                   _                                 => throw new ArgumentOutOfRangeException(nameof(request.OrderMode), request.OrderMode, null)
               };
    }

    /// <summary>
    /// Lists recordings an assistant may use: recordings in the domain that are not removed, have
    /// reached Themed status, list the user in UserIds, and are not marked immutable.
    /// </summary>
    public async Task<IReadOnlyList<ConferenceRecording>> ListForAssistant(AiAssistantRecordingsListRequest request)
    {
        return await _recordingsRepository
                     .GetAll()
                     .Where(r =>
                                r.DomainId == request.DomainId &&
                                !r.IsRemoved &&
                                r.UploadStatus == MediaUploadStatus.Themed &&
                                r.UserIds != null &&
                                r.UserIds.Contains(request.UserId) &&
                                NotTrueValues.Contains(r.Immutable))
                     .ToListAsync();
    }

    /// <summary>
    /// Lets the query match both false and null Immutable values with one Contains check, so
    /// recordings that never set the flag are included alongside those set to false.
    /// </summary>
    private static readonly bool?[] NotTrueValues = [false, null];

    /// <summary>
    /// Recordings of one room that the user can see, paged by CreatedDate in ascending order. The
    /// room is matched by RoomName only, so recordings of its session halls are included too.
    /// </summary>
    public async Task<ProtectedPage<ConferenceRecording>> GetAccessibleRoomRecordings(string domainId, string roomName, UserRef user, string? pageTokenString, int top)
    {
        var recordings = _recordingsRepository
                         .GetAll()
                         .Where(c => c.DomainId == domainId && !c.IsRemoved && c.RoomName == roomName)
                         .Where(BuildAccessibilityFilter(user));

        return await GetPage(recordings, pageTokenString, r => r.CreatedDate, top, true);
    }

    /// <summary>
    /// includeRemoved switches between two queries that differ only in the IsRemoved condition.
    /// Both are limited to the given domain.
    /// </summary>
    public async Task<ConferenceRecording?> GetByKey(string domainId, string recordingKey, bool includeRemoved = false)
    {
        if (includeRemoved)
        {
            return await _recordingsRepository
                         .GetAll()
                         .FirstOrDefaultAsync(c => c.UniqueKey == recordingKey && c.DomainId == domainId);
        }

        return await _recordingsRepository
                     .GetAll()
                     .FirstOrDefaultAsync(c => c.UniqueKey == recordingKey && c.DomainId == domainId && !c.IsRemoved);
    }

    /// <summary>
    /// Matches by key alone, across all domains and including removed recordings, and returns the
    /// first match found.
    /// </summary>
    [Obsolete("Use GetByKey(string domainId, string recordingKey, bool includeRemoved = false) instead")]
    public async Task<ConferenceRecording?> GetByKey(string recordingKey)
    {
        return await _recordingsRepository
                     .GetAll()
                     .FirstOrDefaultAsync(x => x.UniqueKey == recordingKey);
    }

    /// <summary>
    /// The UniqueKey != null guard keeps documents without a key out of the Contains check. An
    /// empty key array matches nothing.
    /// </summary>
    public async Task<ConferenceRecording[]> GetByKeys(string domainId, string[] recordingsKeys, bool includeRemoved = false)
    {
        if (includeRemoved)
        {
            return await _recordingsRepository
                         .GetAll()
                         .Where(c => c.UniqueKey != null && recordingsKeys.Contains(c.UniqueKey) && c.DomainId == domainId)
                         .ToArrayAsync();
        }

        return await _recordingsRepository
                     .GetAll()
                     .Where(c => c.UniqueKey != null && recordingsKeys.Contains(c.UniqueKey) && c.DomainId == domainId && !c.IsRemoved)
                     .ToArrayAsync();
    }

    /// <summary>
    /// Matches keys across all domains and includes removed recordings.
    /// </summary>
    public async Task<ConferenceRecording[]> GetByKeys(string[] recordingsKeys)
    {
        return await _recordingsRepository
                     .GetAll()
                     .Where(c => c.UniqueKey != null && recordingsKeys.Contains(c.UniqueKey))
                     .ToArrayAsync();
    }

    /// <summary>
    /// An empty or null conference key returns an empty collection without querying, so recordings
    /// lacking a conference key are never matched by a blank key.
    /// </summary>
    public async Task<IReadOnlyCollection<ConferenceRecording>> GetByConferenceKey(string domainId, string conferenceKey, CancellationToken token = default)
    {
        if (string.IsNullOrEmpty(conferenceKey))
            return [];

        return await _recordingsRepository
                     .GetAll()
                     .Where(r => r.DomainId == domainId && r.ConferenceKey == conferenceKey && !r.IsRemoved)
                     .ToListAsync(token);
    }

    /// <summary>
    /// Returns null when no document matches. Removed recordings are returned only when
    /// includeRemoved is true.
    /// </summary>
    public async Task<ConferenceRecording?> GetById(string recordingId, bool includeRemoved = false, CancellationToken token = default)
        => includeRemoved
               ? await _recordingsRepository.GetAll().FirstOrDefaultAsync(c => c.Id == recordingId, token)
               : await _recordingsRepository.GetAll().FirstOrDefaultAsync(c => c.Id == recordingId && !c.IsRemoved, token);

    /// <summary>
    /// recordingIds is translated into the query filter. An empty sequence matches nothing and
    /// yields an empty array.
    /// </summary>
    public async Task<IEnumerable<ConferenceRecording>> GetByIds(
        IEnumerable<string> recordingIds,
        bool includeRemoved = false,
        CancellationToken token = default)
        => includeRemoved
               ? await _recordingsRepository.GetAll().Where(c => recordingIds.Contains(c.Id)).ToArrayAsync(token)
               : await _recordingsRepository.GetAll().Where(c => recordingIds.Contains(c.Id) && !c.IsRemoved).ToArrayAsync(token);

    /// <summary>
    /// Soft delete. It flags the document as removed with who and when, adjusts storage statistics,
    /// and publishes RecordingRemovedEvent. Files stay in storage until HardDeleteRecording runs.
    /// </summary>
    public async Task DeleteRecording(UserDomain domain, ConferenceRecording recording, Common.Owner removedBy)
    {
        var changedRecording = await _recordingsRepository.FindOneAndUpdate(
            filter: Builders<ConferenceRecording>.Filter.Eq(x => x.Id, recording.Id),
            updates: Builders<ConferenceRecording>.Update.Set(x => x.IsRemoved, true)
                                                           .Set(x => x.RemovedBy, removedBy)
                                                           .Set(x => x.RemovedDate, DateTime.UtcNow)
        );
        // The document returned by the update replaces the caller's object, so the status and
        // external checks below use stored state. No matching document throws ArgumentException.
        recording = changedRecording ?? throw new ArgumentException("Видеозапись не найдена");

        // Uses the same condition as the increment in RestoreRecording, so a delete followed by a
        // restore leaves the storage statistics where they started.
        if (recording.UploadStatus == MediaUploadStatus.Complete && !recording.IsExternal())
        {
            await _storageStatisticsService.DecrementRecordingSizeStatistics(domain, recording);
        }

        var data = new RecordingRemovedEvent
                   {
                       DomainId = recording.DomainId,
                       RoomName = recording.RoomName,
                       RecordingId = recording.Id,
                       RecordingKey = recording.UniqueKey,
                       PublishVersion = recording.PublishVersion,
                   };

        await _messageSender.PublishEventAsync(data);
    }

    /// <summary>
    /// Storage files are removed before the document. If any file deletion throws, the document
    /// stays in the repository and still holds the paths needed for another try.
    /// </summary>
    public async Task HardDeleteRecording(ConferenceRecording recording)
    {
        await HardDeleteFromStorage(recording);

        await _recordingsRepository.DeleteAsync(recording);
    }

    /// <summary>
    /// Removes the audio files of the given edited versions and of the recording itself, and marks
    /// each one's audio as removed. Video files are left untouched.
    /// </summary>
    public async Task DeleteAudioTrack(ConferenceRecording recording, UserDomain domain, IReadOnlyCollection<ConferenceRecordingTask> versions)
    {
        // Paths are compared ignoring case. A file shared by the recording and its versions is
        // deleted once, and empty paths are skipped without any storage call.
        var deletedAudioFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var deleteVersionsAudioFiles = async (string? filePath) =>
        {
            if (string.IsNullOrEmpty(filePath) || !deletedAudioFiles.Add(filePath))
                return;

            await GetAudioStorage(recording, domain).DeleteFileAsync(filePath);
            _logger.LogInformation("Файл {filePath} удален из аудио-хранилища", filePath);
        };
        // Versions without a Result have no audio fields to clear, so they are skipped and their
        // stored state is left as it is.
        foreach (var version in versions)
        {
            if (version.Result is not null)
            {
                await deleteVersionsAudioFiles(version.Result.AudioFilePath);
                await MarkVersionAudioRemoved(version);
            }
        }

        // The recording's own audio goes last. MarkAudioRemoved runs even when there was no path,
        // so AudioEmpty ends up true in every case.
        await deleteVersionsAudioFiles(recording.AudioFilePath);
        await MarkAudioRemoved(recording);
    }

    /// <summary>
    /// Returns up to take recordings created before beforeDate that still hold audio. After
    /// DeleteAudioTrack marks a recording via MarkAudioRemoved, it no longer matches, so repeated
    /// calls move through the backlog.
    /// </summary>
    public async Task<IReadOnlyList<ConferenceRecording>> GetRecordingsForAudioCleanup(DateTime beforeDate, int take, CancellationToken cancellationToken = default)
    {
        return await _recordingsRepository
                     .GetAll()
                     .Where(r => r.CreatedDate < beforeDate
                                 && r.AudioEmpty == false
                                 && r.AudioFilePath != null)
                     .Take(take)
                     .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Sets AudioEmpty and unsets both path and length in one update. This keeps the recording out
    /// of later cleanup batches and makes DownloadAudio refuse it.
    /// </summary>
    private async Task MarkAudioRemoved(ConferenceRecording recording)
    {
        await _recordingsRepository.FindOneAndUpdate(
            filter: Builders<ConferenceRecording>.Filter.Eq(x => x.Id, recording.Id),
            updates: Builders<ConferenceRecording>.Update
                                                   .Set(x => x.AudioEmpty, true)
                                                   .Unset(x => x.AudioFilePath)
                                                   .Unset(x => x.AudioFileLength)
        );
    }

    /// <summary>
    /// Same three changes as MarkAudioRemoved, applied to the Result of an edited version in its
    /// own repository.
    /// </summary>
    private async Task MarkVersionAudioRemoved(ConferenceRecordingTask version)
    {
        await _modifiedRecordingsRepository.TryUpdateOne(
            version.Id,
            Builders<ConferenceRecordingTask>.Update
                                             .Set(x => x.Result!.AudioEmpty, true)
                                             .Unset(x => x.Result!.AudioFilePath)
                                             .Unset(x => x.Result!.AudioFileLength));
    }

    /// <summary>
    /// Undoes DeleteRecording. It clears the removal flag, who removed it and when, adds the size
    /// back to statistics under the same condition, and publishes RecordingRestoredEvent.
    /// </summary>
    public async Task RestoreRecording(UserDomain domain, ConferenceRecording recording)
    {
        // The check reads the caller's object, not the stored document. An object with IsRemoved
        // false returns without any database call.
        if (!recording.IsRemoved)
            return;

        var changedRecording = await _recordingsRepository.FindOneAndUpdate(
            filter: Builders<ConferenceRecording>.Filter.Eq(x => x.Id, recording.Id),
            updates: Builders<ConferenceRecording>.Update.Set(x => x.IsRemoved, false)
                                                           .Unset(x => x.RemovedBy)
                                                           .Unset(x => x.RemovedDate)
        );
        recording = changedRecording ?? throw new ArgumentException("Видеозапись не найдена");

        if (recording.UploadStatus == MediaUploadStatus.Complete && !recording.IsExternal())
        {
            // учёт в статистике производится как в случае DeleteRecording
            await _storageStatisticsService.IncrementRecordingSizeStatistics(domain, recording);
        }

        var data = new RecordingRestoredEvent
                   {
                       DomainId = recording.DomainId,
                       RoomName = recording.RoomName,
                       RecordingKey = recording.UniqueKey,
                       RecordingId = recording.Id,
                       ConferenceKey = recording.ConferenceKey,
                       PublishVersion = recording.PublishVersion
                   };

        await _messageSender.PublishEventAsync(data);
    }

    /// <summary>
    /// Title and Description are always written as given in p, together with the modifier and
    /// modification time. Access fields change only when AllowAnonymousAccess has a value.
    /// </summary>
    public async Task UpdateInfo(ConferenceRecording recording, ConferenceRecordingUpdateParams p, Common.Owner owner)
    {
        var recordingUpdates = new List<KeyValuePair<Expression<Func<ConferenceRecording, object>>, object>>
                               {
                                   new(x => x.Title, p.Title),
                                   new(x => x.Description, p.Description),
                                   new(x => x.ModifyBy, owner),
                                   new(x => x.ModifiedDate, DateTime.UtcNow)
                               };

        // true maps to Guests scope and false to Registered. The link access and the boolean flag
        // are written in the same update so they never disagree.
        if (p.AllowAnonymousAccess.HasValue)
        {
            var linkAccess = new ResourceLinkAccess(p.AllowAnonymousAccess.Value ? ResourceLinkAccessScope.Guests : ResourceLinkAccessScope.Registered);
            recordingUpdates.Add(new KeyValuePair<Expression<Func<ConferenceRecording, object>>, object>(x => x._linkAccess, linkAccess));
            recordingUpdates.Add(new KeyValuePair<Expression<Func<ConferenceRecording, object>>, object>(x => x.AllowAnonymousAccess, p.AllowAnonymousAccess.Value));
        }

        await _recordingsRepository.UpdateOne(recording.Id, recordingUpdates);
    }

    /// <summary>
    /// Reads transcoding metadata from the stored video file and copies its progress, qualities,
    /// preview and frame size into the recording. Once processing is complete, it triggers the
    /// completion steps.
    /// </summary>
    public async Task UpdateVideoProcessingInfo(UserDomain domain, ConferenceRecording recording)
    {
        List<VideoMediaQuality> qualities;
        bool isCompleted;
        ImageMediaInfo? previewImage;

        var storage = GetVideoStorage(recording, domain);
        var file = await storage.GetFileAsync(recording.FilePath);
        if (file == null)
        {
            _logger.LogError("Не удалось найти файл для записи {recordingId}, путь: {filePath}", recording.Id, recording.FilePath);
            return;
        }

        // Files without transcoding metadata leave the recording unchanged, so the method can be
        // called again later.
        var processingInfo = file.GetTranscodingInfo();
        if (processingInfo == null)
            return;
        // The transcoder's own 900p entry is treated as the source. It is removed from the
        // converted list below and added back under the real frame height.
        var originalSize = processingInfo.Files.FirstOrDefault(x => x.Quality == SourceBarrelResolution);
        // Defaults used when neither the transcoder nor the domain settings give a resolution: a
        // 16:9 frame 900 pixels high.
        string aspectRatio = "16:9";
        int frameHeight = 900;
        MediaSize? mediaSize = null;
        // A no-video-stream error is not treated as failure. It falls through to the normal path
        // and counts as complete, as the assignment to isCompleted below shows.
        if (processingInfo.Status == TranscodingStatus.Error && !processingInfo.IsNoVideoStreamError())
        {
            _logger.LogError("Ошибка обработки записи {recordingId}, путь: {filePath}", recording.Id, recording.FilePath);
            recording.MoveToError(processingInfo.ErrorDetails.Code.ToString(), "Ошибка обработки записи");
            // The whole entity is saved after MoveToError, unlike the other branches, which write
            // selected fields only.
            await _recordingsRepository.UpdateAsync(recording);
            return;
        }
        else if (processingInfo.Progress == recording.Progress &&
                 processingInfo.Files.Length == recording.Qualities.Length &&
                 processingInfo.Status.ToDomainStatus() == recording.UploadStatus)
        {
            // Progress, number of files and mapped status all match what is stored, so there is
            // nothing to write and no completion events are sent again.
            return;
        }
        else
        {
            previewImage = null;

            // A preview image is set only when the transcoder reports an aspect ratio. In the
            // domain-setting fallback, previewImage stays null.
            if (processingInfo.AspectRatio != null)
            {
                aspectRatio = processingInfo.AspectRatio;
                frameHeight = processingInfo.FrameHeight;

                previewImage = ImageMediaInfo.Create(processingInfo.PreviewPath, mediaSize);
            }
            else if (DisplayResolution.TryParse(domain.Features?.Recording?.Resolution, out var resolution))
            {
                // Falls back to the domain's configured recording resolution. If that cannot be
                // parsed, the 16:9, 900-pixel defaults stay in place.
                frameHeight = resolution.Value.Height;
                aspectRatio = AspectRatioHelper.GetAspectRatio(resolution.Value.Width, resolution.Value.Height);
            }

            mediaSize = RecordingExtensions.GetMediaSize(frameHeight, aspectRatio);

            // Converted files are kept only when their media size differs from the source size,
            // which drops a duplicate of the source resolution. An exception is made when there is
            // no source entry and only one file exists, so at least that file survives. A quality
            // with no MediaSize gives null, which is not false, so it is dropped unless that
            // exception applies.
            qualities = processingInfo.Files
                                      .Where(x => x.Quality != SourceBarrelResolution)
                                      .ToArray()
                                      .ToVideoQualities(aspectRatio)
                                      .Where(x => x.MediaSize?.Equals(mediaSize) == false || (originalSize == null && processingInfo.Files.Length == 1))
                                      .ToList();

            // The source file is labelled with the effective frame height. For example, a height
            // of 1080 gives the label 1080p, even though the transcoder lists the file as 900p.
            if (originalSize != null)
            {
                qualities.Add(VideoMediaQuality.Create($"{frameHeight}p", originalSize.FilePath, mediaSize, originalSize.Status.ToDomainStatus(), originalSize.Progress));
            }

            // Only completed qualities with unknown size are looked up in storage. A missing file
            // leaves Size null, and Download will then refuse that quality.
            foreach (var quality in qualities)
            {
                if (quality is not { Status: MediaUploadStatus.Complete, Size: null })
                    continue;
                var qualityFile = await storage.GetFileAsync(quality.FilePath);
                if (qualityFile is not null)
                    quality.SetSize(qualityFile.Size);
            }
            // Either a completed transcoding or a no-video-stream error finishes processing.
            isCompleted = processingInfo.IsCompleteStatus() || processingInfo.IsNoVideoStreamError();
        }

        // The result of UpdateProcessingStatus replaces the local recording, so the IsRemoved
        // check below reads what the repository returned.
        recording = await UpdateProcessingStatus(recording, processingInfo, qualities, previewImage, mediaSize, isCompleted);

        // A recording removed while it was still processing gets no ready events and no statistics
        // increment. This matches DeleteRecording, which subtracts only complete recordings.
        if (isCompleted && !recording.IsRemoved)
        {
            await FinishProcessingRecord(domain, recording);
        }
    }

    /// <summary>
    /// Audio counterpart of UpdateVideoProcessingInfo. Only status and duration are tracked, with
    /// no qualities or preview.
    /// </summary>
    public async Task UpdateAudioProcessingInfo(UserDomain domain, ConferenceRecording recording)
    {
        // Expects AudioFilePath to be set; the null-forgiving operator passes it to storage as it
        // is.
        var file = await GetAudioStorage(recording, domain).GetFileAsync(recording.AudioFilePath!);
        if (file == null)
        {
            _logger.LogError("Не удалось найти файл для записи {recordingId}, путь: {audioFilePath}", recording.Id, recording.AudioFilePath);
            return;
        }
        var processingInfo = file.GetAudioProcessingInfo();

        if (processingInfo == null)
            return;
        // Here the error that still counts as success is the non-static video stream error, not
        // the no-video-stream error used for video.
        if (processingInfo.Status == TranscodingStatus.Error && !processingInfo.IsNonStaticVideoStreamError())
        {
            _logger.LogError("Ошибка обработки записи {recordingId}, путь: {audioFilePath}", recording.Id, recording.AudioFilePath);
            recording.MoveToError(processingInfo.ErrorDetails.Code.ToString(), "Ошибка обработки записи");
            await _recordingsRepository.UpdateAsync(recording);
            return;
        }
        else if (processingInfo.Status.ToDomainStatus() == recording.UploadStatus)
        {
            // The mapped status equals the stored one, so nothing is written and completion is not
            // repeated.
            return;
        }
        bool isCompleted = processingInfo.IsCompleteStatus() || processingInfo.IsNonStaticVideoStreamError();

        recording = await UpdateProcessingStatusAudio(recording, processingInfo, isCompleted);

        if (isCompleted && !recording.IsRemoved)
        {
            await FinishProcessingRecord(domain, recording);
        }
    }

    /// <summary>
    /// Moves a recording from Recording to Waiting, fixes the end of the comment window, fills in
    /// participant and chat statistics, then announces the stop to the message bus and to DLP.
    /// </summary>
    public async Task MarkRecordingAsStopped(ConferenceRecording recording)
    {
        // The update matches by UniqueKey, not Id. CommentsTillDate and LastActivityDate get the
        // same current time.
        var changedRecording = await _recordingsRepository.FindOneAndUpdate(
            filter: Builders<ConferenceRecording>.Filter.Eq(x => x.UniqueKey, recording.UniqueKey),
            updates: Builders<ConferenceRecording>.Update
                                                   .Set(x => x.CommentsTillDate, DateTime.UtcNow)
                                                   .Set(x => x.UploadStatus, MediaUploadStatus.Waiting)
                                                   .Set(x => x.LastActivityDate, DateTime.UtcNow));
        recording = changedRecording ?? throw new ArgumentException("Видеозапись не найдена");

        var room = new ConferenceRoom(recording.RoomName, recording.SessionHall);

        // Needs CommentsTillDate from the returned document as the end of the statistics window;
        // the null-forgiving operator in CalculateParticipantsAndComments assumes it is set.
        await CalculateParticipantsAndComments(room, recording);

        // EndTime is computed on its own, one minute after the current time. It is not the
        // CommentsTillDate just stored. Participants come from the object returned by the update
        // and not from what CalculateParticipantsAndComments wrote.
        var data = new RecordingStoppedEvent
                   {
                       DomainId = recording.DomainId,
                       RecordingId = recording.Id,
                       Participants = recording.OnlineParticipants,
                       ConferenceKey = recording.ConferenceKey,
                       StartTime = recording.CreatedDate,
                       EndTime = DateTime.UtcNow.AddMinutes(1),
                       IsStreamRecording = recording.IsStream(),
                   };

        await _messageSender.PublishEventAsync(data);

        await _dlpRecordingEventsSender.SendCloudRecordingStoppedEvent(recording);
    }

    /// <summary>
    /// With a session hall, only that hall matches. Without one, SessionHall is not filtered at
    /// all, so the first Recording-status recording in the room or any of its halls is returned.
    /// </summary>
    public async Task<ConferenceRecording?> GetActiveRecording(UserDomain domain, string roomName, string? sessionHall = null)
    {
        if (sessionHall != null)
        {
            return await _recordingsRepository
                         .GetAll()
                         .FirstOrDefaultAsync(r => r.DomainId == domain.Id &&
                                                   r.RoomName == roomName &&
                                                   r.SessionHall == sessionHall &&
                                                   r.UploadStatus == MediaUploadStatus.Recording);
        }

        return await _recordingsRepository
                     .GetAll()
                     .FirstOrDefaultAsync(r => r.DomainId == domain.Id &&
                                               r.RoomName == roomName &&
                                               r.UploadStatus == MediaUploadStatus.Recording);
    }

    /// <summary>
    /// Cancels only while the recording is still Recording or Waiting. The recording is marked
    /// cancelled with error code cancel and is also soft-removed, and the repository's update
    /// result is returned.
    /// </summary>
    public async Task<bool> CancelRecording(string recordingId, string errorMessage, CancellationToken token = default)
    {
        var update = Builders<ConferenceRecording>.Update
                                                  .Set(i => i.UploadStatus, MediaUploadStatus.Cancelled)
                                                  .Set(i => i.ErrorCode, "cancel")
                                                  .Set(i => i.ErrorMessage, errorMessage)
                                                  .Set(i => i.IsRemoved, true)
                                                  .Set(i => i.RemovedDate, DateTime.UtcNow);

        // Both conditions must hold. A recording that has already moved past Waiting is left
        // alone.
        return await _recordingsRepository.TryUpdateMany(Builders<ConferenceRecording>.Filter.In(i => i.UploadStatus, [MediaUploadStatus.Recording, MediaUploadStatus.Waiting]) &
                                                         Builders<ConferenceRecording>.Filter.Eq(x => x.Id, recordingId), update, token: token);
    }

    /// <summary>
    /// Sets Error status with the given code and message unconditionally, whatever the current
    /// status, and refreshes LastActivityDate.
    /// </summary>
    public async Task MoveToErrorRecording(string recordingId, string errorCode, string errorMessage)
    {
        await _recordingsRepository.UpdateOne(
            recordingId,
            new List<KeyValuePair<Expression<Func<ConferenceRecording, object>>, object>>
            {
                new(i => i.UploadStatus, MediaUploadStatus.Error),
                new(i => i.ErrorCode, errorCode),
                new(i => i.LastActivityDate, DateTime.UtcNow),
                new(i => i.ErrorMessage, errorMessage)
            });
    }

    /// <summary>
    /// Keep-alive for a running recording. It throws RecordingNotFoundException for a missing or
    /// removed key, and does nothing unless the status is Recording.
    /// </summary>
    public async Task ProlongateRecording(string domainId, string recordingKey)
    {
        var recording = await GetByKey(domainId, recordingKey);
        if (recording is null)
            throw new RecordingNotFoundException("Запись не найдена");
        if (recording.UploadStatus != MediaUploadStatus.Recording)
            return;

        // Entries are keyed by recording id, so repeated calls within one period collapse into a
        // single entry for the next batch.
        _recordingBatching.AddOrUpdateEntity(recording.Id, recording);
    }

    /// <summary>
    /// Total recording time of a domain in whole minutes, rounded up. Only recordings with positive
    /// Duration created in [start, end) count.
    /// </summary>
    public async Task<int> CountRecordingDuration(string domainId, DateTime? start = null, DateTime? end = null)
    {
        var startDate = start ?? DateTime.UtcNow.Subtract(_periodRecordingDurationStat).StartOfDay();
        var endDate = end ?? DateTime.UtcNow;
        var recordings = _recordingsRepository
                         .GetAll()
                         .Where(x => x.DomainId == domainId
                                     && x.CreatedDate >= startDate && x.CreatedDate < endDate
                                     && x.Duration > 0);
        var durations = await recordings
                              .Select(r => new { r.Duration }).ToListAsync();
        // Durations are summed, divided by 60 and rounded up. For example, 90 and 45 give 135 / 60
        // = 2.25, which becomes 3. The decimal cast keeps the fraction so that Ceiling can round
        // it up.
        var minutes = Convert.ToInt32(Math.Ceiling((decimal)durations.Sum(r => r.Duration) / 60));
        return minutes;
    }

    /// <summary>
    /// Streams one video quality. It must be Complete and have a known size, since the download
    /// stream is created with that exact length.
    /// </summary>
    public Stream Download(UserDomain domain, ConferenceRecording recording, VideoMediaQuality quality)
    {
        if (quality.Status != MediaUploadStatus.Complete)
            throw new InvalidOperationException($"Invalid video quality status to download: {quality.Status}");
        if (quality.Size == null)
            throw new InvalidOperationException("Failed to download " + quality.FilePath + ": no data about size");

        // The Barrel download stream is wrapped in CachedAsyncStream with 2 MiB and 16 MiB as its
        // size arguments.
        return new CachedAsyncStream(
            new BarrelDownloadFileStream(GetVideoStorage(recording, domain), quality.FilePath, quality.Size.Value),
            2 * 1024 * 1024,
            16 * 1024 * 1024);
    }

    /// <summary>
    /// Streams the audio zip. Requires a path and a non-zero stored length, which UploadAudioZip
    /// saves and MarkAudioRemoved clears.
    /// </summary>
    public Stream DownloadAudio(UserDomain domain, ConferenceRecording recording)
    {
        if (string.IsNullOrEmpty(recording.AudioFilePath))
            throw new InvalidOperationException("Recording has no audio record");
        if (recording.AudioFileLength == 0)
            throw new InvalidOperationException($"Failed to download {recording.AudioFilePath}: no data about size");

        return new CachedAsyncStream(
            new BarrelDownloadFileStream(GetAudioStorage(recording, domain), recording.AudioFilePath, recording.AudioFileLength),
            2 * 1024 * 1024,
            16 * 1024 * 1024);
    }

    /// <summary>
    /// Needs the recording's own PreviewImage to be present, but downloads the edited version's
    /// preview when that version has one.
    /// </summary>
    public async Task<DownloadFileResult> DownloadPreview(UserDomain domain, ConferenceRecording recording)
    {
        if (recording.PreviewImage == null)
            throw new InvalidOperationException("Preview not available");

        return await GetVideoStorage(recording, domain).DownloadFileAsync(recording.EditedRecordingVersion?.PreviewImage?.FilePath ?? recording.PreviewImage.FilePath);
    }

    /// <summary>
    /// Creates and saves the recording document, then grants access. Every participant except the
    /// creator gets a viewer role, and the creator gets owner.
    /// </summary>
    public async Task<ConferenceRecording> CreateRecording(StartRecordingParams p)
    {
        var creator = p.Creator is not null ? UserRef.Create(p.Creator.Id) : null;
        var recording = ConferenceRecording.Create(creator, p.Domain.Id, p.ConferenceRoom.RoomName, p.Title, p.Description,
                                                   p.Moderators, p.Participants, p.ConferenceRoom.SessionHall,
                                                   p.StreamKey, GetStreamDomain(p.StreamingUrl), p.ConferenceKey, p.ContentType, p.Immutable);

        await _recordingsRepository.AddAsync(recording);

        // The creator is excluded here so that the Add below cannot throw on a duplicate key when
        // the creator is also a participant.
        var participants = p.Participants
                             .Where(x => x.UserId != p.Creator?.Id)
                             .ToResourceUserViewerRoles();

        if (p.Creator is not null)
        {
            participants.Add(p.Creator.Id, "owner");
        }

        // The private UpdateAccessSettings catches and logs every error, so a failure in the role
        // service does not undo or fail the creation.
        await UpdateAccessSettings(recording, participants);

        return recording;
    }

    /// <summary>
    /// Начало записи конференции
    /// </summary>
    public async Task<ConferenceRecording> StartRecording(StartRecordingParams p)
    {
        // Feature check first, then the active-recording check, and only then is a document
        // created. A rejected start therefore leaves nothing behind.
        await ThrowIfUserFeatureDisabled(p.Domain, p.Creator);

        await ThrowIfActiveRecordingExists(p);

        // A document is created for plain recordings and for streams with recording enabled. For a
        // stream without recording, recording stays null and the recorder runs with no recorder
        // id.
        var recording = string.IsNullOrEmpty(p.StreamingUrl) || p.EnableStreamingRecording
                            ? await CreateRecording(p)
                            : null;
        // Adds the recording id to every log entry written inside this block.
        using (LogContextScope.Create("recordingId", recording?.Id))
        {
            // Time limit comes from the domain's MaxDurationMinutes. For example, 120 gives a
            // two-hour limit.
            var options = new RecordingOptions(
                recorderId: recording?.UniqueKey,
                recordingsTimeLimit: TimeSpan.FromMinutes(p.Domain.Features.Recording.MaxDurationMinutes),
                screenResolution: p.RecordingScreenSize,
                audioRecording: p.AudioRecording,
                streamKey: p.StreamKey,
                streamingUrl: p.StreamingUrl,
                enableStreamingRecording: p.EnableStreamingRecording,
                initiatorId: p.Initiator.Id,
                room: p.ConferenceRoom,
                ticket: p.TicketId,
                domainId: p.Domain.Id,
                traceId: p.TraceId,
                immutable: p.Immutable
            );

            _logger.LogInformation("Попытка запуска записи встречи на рекордере");
            // Resolves the domain's public address, or null when none is registered, and passes it
            // to the recorder.
            var domainUrl = await ToDomainUrl(p.Domain.Id);

            await _pullBroadcastingExecutor.RunRecording(options, domainUrl, recording?.Id);

            _logger.LogInformation("Запись встречи {recorderId} отправлена в очередь на обработку", recording?.Id);

            // DLP and immutable events are sent only when a document exists, and only after the
            // recorder has been asked to start.
            if (recording != null)
            {
                await _dlpRecordingEventsSender.SendCloudRecordingStartedEvent(recording.UniqueKey, p);

                if (recording.Immutable)
                {
                    var data = new SetImmutableRecordingEvent
                               {
                                   DomainId = recording.DomainId,
                                   RoomName = recording.RoomName,
                                   SessionHall = recording.SessionHall,
                               };
                    await _messageSender.PublishEventAsync(data);
                }
            }

            return recording;
        }
    }

    /// <summary>
    /// With a creator, the per-user feature settings decide; without one, the domain's recording
    /// settings decide. Null settings or EnableCloudRecording not true both raise
    /// DomainForbiddenException.
    /// </summary>
    private async Task ThrowIfUserFeatureDisabled(UserDomain domain, User? creator)
    {
        var recordingFeatureSettings = creator is not null
                                           ? await _features.EnsureUserFeature<RecordingsFeatureSettings>(creator, FeatureType.Recordings)
                                           : domain.Features.Recording;
        if (recordingFeatureSettings is not {EnableCloudRecording: true})
        {
            throw new Platform.UserDomains.Exceptions.DomainForbiddenException(domain, "Облачная запись не доступна");
        }
    }

    /// <summary>
    /// Counts non-stream recordings of the domain that are in Recording status and not removed,
    /// limited to those created in the last 24 hours.
    /// </summary>
    public async Task<int> GetAllActiveRecordingCount(string domainId)
    {
        var periodStat = DateTime.UtcNow.Subtract(_periodActiveRecordingCountStat);

        return await _recordingsRepository
                     .GetAll()
                     .Where(r => r.DomainId == domainId
                                 && r.CreatedDate >= periodStat
                                 && r.UploadStatus == MediaUploadStatus.Recording
                                 && !r.IsRemoved)
                     .ExcludeStreamRecordings()
                     .CountAsync();
    }

    /// <summary>
    /// With includeSessionHalls false, only main-room recordings (SessionHall null) are returned.
    /// Otherwise the recordings of the rooms' session halls are included too.
    /// </summary>
    public async Task<ConferenceRecording[]> GetActiveRecordingsByRoomNames(string domainId, string[] roomNames, bool includeSessionHalls)
    {
        return await (includeSessionHalls
                          ? _recordingsRepository
                                .GetAll()
                                .Where(r => r.DomainId == domainId && roomNames.Contains(r.RoomName) && r.UploadStatus == MediaUploadStatus.Recording)
                                .ToArrayAsync()
                          : _recordingsRepository
                                .GetAll()
                                .Where(r => r.DomainId == domainId && roomNames.Contains(r.RoomName) && r.SessionHall == null && r.UploadStatus == MediaUploadStatus.Recording)
                                .ToArrayAsync());
    }

    /// <summary>
    /// Lets the entity change its own status and activity date, writes those two fields, then
    /// publishes RecordingUploadedEvent.
    /// </summary>
    public async Task UploadCompleted(ConferenceRecording recording)
    {
        recording.UploadCompleted();

        await _recordingsRepository.UpdateOne(
            recording.Id,
            new List<KeyValuePair<Expression<Func<ConferenceRecording, object>>, object>>
            {
                new(x => x.UploadStatus, recording.UploadStatus),
                new(x => x.LastActivityDate, recording.LastActivityDate)
            });

        // The event carries the room and hall combined into one string by ConferenceRoom.ToString,
        // not the bare RoomName.
        var data = new RecordingUploadedEvent
                   {
                       DomainId = recording.DomainId,
                       RoomName = new ConferenceRoom(recording.RoomName, recording.SessionHall).ToString(),
                       RecordingKey = recording.UniqueKey,
                       RecordingId = recording.Id,
                       ConferenceKey = recording.ConferenceKey
                   };

        await _messageSender.PublishEventAsync(data);
    }

    /// <summary>
    /// Keeps only the given keys that exist in the domain and pass the accessibility filter.
    /// Removed recordings are not excluded here.
    /// </summary>
    public async Task<string[]> GetOnlyAccessibleForUserRecordingKeys(string domainId, UserRef user, string[] recordingKeys)
    {
        return await _recordingsRepository
                     .GetAll()
                     .Where(r => r.DomainId == domainId && recordingKeys.Contains(r.UniqueKey))
                     .Where(BuildAccessibilityFilter(user))
                     .Select(r => r.UniqueKey)
                     .ToArrayAsync();
    }

    /// <summary>
    /// A null user list or a default link access leaves that field unchanged, and nothing is
    /// written when both are absent. A non-null user list replaces UserIds rather than adding to
    /// it.
    /// </summary>
    public async Task UpdateAccessSettings(string recordingId, string[]? newUserIds, ResourceLinkAccess linkAccess)
    {
        var changes = new List<KeyValuePair<Expression<Func<ConferenceRecording, object>>, object>>();
        if (newUserIds != null)
        {
            changes.Add(new KeyValuePair<Expression<Func<ConferenceRecording, object>>, object>(x => x.UserIds, newUserIds));
        }
        if (linkAccess != default(ResourceLinkAccess))
        {
            changes.Add(new KeyValuePair<Expression<Func<ConferenceRecording, object>>, object>(x => x._linkAccess, linkAccess));
        }
        if (changes.Count > 0)
        {
            await _recordingsRepository.UpdateOne(recordingId, changes);
        }
    }

    /// <summary>
    /// Sets the immutable flag and the modifier in one update. The repository's result is not
    /// checked, so a missing id passes silently.
    /// </summary>
    public async Task UpdateImmutable(Common.Owner modifier, string recordingId, bool value)
    {
        var update = Builders<ConferenceRecording>.Update
                                                  .Set(recording => recording.Immutable, value)
                                                  .Set(recording => recording.ModifyBy, modifier);

        await _recordingsRepository.TryUpdateOne(recordingId, update);
    }

    /// <summary>
    /// Same lookup as GetByKey, but a missing or removed recording throws NotFoundException at
    /// warning log level, with key and domain in the structured message.
    /// </summary>
    public async Task<ConferenceRecording> EnsureByKey(string domainId, string recordingKey)
    {
        var recording = await GetByKey(domainId, recordingKey);
        if (recording == null)
        {
            throw new NotFoundException($"Запись {recordingKey} не найдена в пространстве {domainId}", LogLevel.Warning,
                                        $"Запись {{{nameof(recordingKey)}}} не найдена в пространстве {{{nameof(domainId)}}}", recordingKey, domainId);
        }
        return recording;
    }

    /// <summary>
    /// Releases the batching processor; keep-alive calls that arrive after this are not processed.
    /// </summary>
    public void Dispose() => _recordingBatching.Dispose();

    /// <inheritdoc cref="IRecordingsService.GetAccessibleForUser"/>
    public async Task<ProtectedPage<IResource>> GetAccessibleForUser(string domainId,
                                                                     IReadOnlyCollection<string> keys,
                                                                     string userId,
                                                                     int take,
                                                                     string? pageTokenString,
                                                                     IHashEvaluator? hashEvaluator)
    {
        // Recordings among the given keys, not removed, and accessible to the user. They are paged
        // newest first with no extra filters and an optional hash evaluator, then re-wrapped as an
        // IResource page.
        var recordings = _recordingsRepository
                         .GetAll()
                         .Where(r => r.DomainId == domainId && keys.Contains(r.UniqueKey) && !r.IsRemoved)
                         .Where(BuildAccessibilityFilter(userId));

        var recordingsPage = await GetPage(recordings, pageTokenString, r => r.CreatedDate, take, false, null, hashEvaluator);

        return new ProtectedPage<IResource>(recordingsPage.Entities, recordingsPage.NextPageToken, recordingsPage.PrevPageToken);
    }

    /// <summary>
    /// Recordings for the keys, limited to the domain and excluding removed ones. No access filter
    /// is applied.
    /// </summary>
    public async Task<IReadOnlyCollection<IResource>> Get(string domainId, IReadOnlyCollection<string> keys)
    {
        return await _recordingsRepository
                     .GetAll()
                     .Where(x => x.DomainId == domainId && keys.Contains(x.UniqueKey) && !x.IsRemoved)
                     .ToListAsync();
    }

    /// <inheritdoc cref="IResourceServiceBase.Get"/>
    public async Task<IResource?> Get(string domainId, string key)
    {
        // Delegates to GetByKey without includeRemoved, so removed recordings come back as null.
        return await GetByKey(domainId, key);
    }

    /// <inheritdoc cref="IRecordingsService.GetRecordingsFreeSpace"/>
    public Task<int?> GetRecordingsFreeSpace(UserDomain domain)
    {
        return _storageStatisticsService.GetRecordingsFreeSpace(domain);
    }

    /// <summary>
    /// With initiatorOnly, only the creator matches. Otherwise the creator matches, users listed in
    /// UserIds match, and participants match only when UserIds is null.
    /// </summary>
    private IQueryable<ConferenceRecording> CreateAccessibleForUserRecordingsQuery(string userId, IQueryable<ConferenceRecording> query, bool initiatorOnly)
    {
        if (initiatorOnly)
            return query.Where(c => c.CreatedBy.Id == userId);

        return query.Where(x => x.CreatedBy.Id == userId ||
                                x.UserIds.Any(u => u == userId) ||
                                x.UserIds == null && x.Participants.Any(p => p.UserId == userId));
    }

    /// <summary>
    /// Loads every recording of the room and hall, then throws ActiveRecordingExistsException if
    /// any of them is still in Recording status.
    /// </summary>
    private async Task ThrowIfActiveRecordingExists(StartRecordingParams p)
    {
        var roomRecordings = await _recordingsRepository
                                   .GetAll()
                                   .Where(r => r.DomainId == p.Domain.Id
                                               && r.RoomName == p.ConferenceRoom.RoomName
                                               && r.SessionHall == p.ConferenceRoom.SessionHall)
                                   .ToListAsync();

        var countCurrentRecordRooms = roomRecordings
                                      .Where(r => r.UploadStatus == MediaUploadStatus.Recording)
                                      .ToList();

        if (countCurrentRecordRooms.Any())
            throw new ActiveRecordingExistsException();

        var countRecordRooms = roomRecordings.Count;

        _logger.LogInformation("Количество записей {countRecords} в состоянии не Recording", countRecordRooms);
    }

    /// <summary>
    /// Builds the participant list from room session statistics over the recording window and
    /// counts general-chat messages over the same window. It saves both, then grants viewer access
    /// to newly seen users.
    /// </summary>
    private async Task CalculateParticipantsAndComments(ConferenceRoom room, ConferenceRecording recording)
    {
        var endDate = recording.CommentsTillDate!.Value;

        // Статистика пользователей онлайн на видеовстрече
        var onlineMembers = await _roomStatisticsService.GetSessionsForRange(recording.DomainId, room.ToString(), recording.CreatedDate, endDate);

        // Anonymous sessions are grouped by AnonymousId and the one with the latest activity is
        // kept, so each anonymous visitor appears once, with their last known name.
        var onlineAnonymous = onlineMembers
                              .Where(m => m.IsAnonymous())
                              .GroupBy(m => m.AnonymousId)
                              .Select(g => g.MaxBy(item => item.LastActivityTime))
                              .ToArray();

        // Registered members are de-duplicated by UserId, keeping the first session of each user.
        var onlineRegisteredMembers = onlineMembers
                                      .Where(m => !m.IsAnonymous())
                                      .DistinctBy(m => m.UserId)
                                      .ToArray();

        var onlineRegisteredMembersIds = onlineRegisteredMembers.Select(m => m.UserId).ToHashSet();

        // Listed participants with a user id who never showed up online are kept as they were, so
        // invited users remain in the list.
        var usersWhoHaveBeenOffline = recording
                                      .Participants
                                      .Where(x => !string.IsNullOrEmpty(x.UserId) && !onlineRegisteredMembersIds.Contains(x.UserId));

        var participants = onlineRegisteredMembers
                           .Concat(onlineAnonymous)
                           .Select(m => ConferenceRecordingParticipant.CreateOnline(m.UserId, m.AnonymousName, m.AnonymousId))
                           .Concat(usersWhoHaveBeenOffline)
                           .ToArray();

        // Статистика сообщений в этом чате
        var count = await _chatService.GetMessagesCount(recording.DomainId, room.ToString(), "general", recording.CreatedDate, endDate);

        // Обновляем видеозапись
        await _recordingsRepository.TryUpdateOne(recording.Id, Builders<ConferenceRecording>.Update
                                                                                            .Set(r => r.Participants, participants)
                                                                                            .Set(r => r.CommentsCount, count));
        // Only users who are neither the creator nor already in UserIds get new viewer roles. For
        // example, with creator A, UserIds [B] and online A, B and C, only C is sent.
        var resourceUserViewerRoles = participants
                                      .Where(x => x.UserId != recording.CreatedBy?.Id && (recording.UserIds is null || !recording.UserIds.Contains(x.UserId)))
                                      .ToResourceUserViewerRoles();

        await UpdateAccessSettings(recording, resourceUserViewerRoles);
    }

    /// <summary>
    /// Pushes roles to the user-roles service, then merges the new user ids into UserIds and writes
    /// link access. Any error is logged and swallowed, so the document is changed only after the
    /// service call succeeds.
    /// </summary>
    private async Task UpdateAccessSettings(ConferenceRecording recording, Dictionary<string, string> resourceUserViewerRoles)
    {
        try
        {
            var apiResourceLinkAccess = new ResourceLinkAccess(recording.AllowAnonymousAccess ? ResourceLinkAccessScope.Guests : ResourceLinkAccessScope.Registered);
            await _userRolesWebServiceClient.ChangeResourceUsersAccess(recording.DomainId, ApiResourceType.Recording, recording.UniqueKey, new ApiChangeResourceAccessRequest
            {
                ResourceUserRoles = resourceUserViewerRoles
            });
            // Merges and de-duplicates the ids. For example, [B] plus keys [B, C] gives [B, C]. A
            // null UserIds is treated as empty.
            var newValues = (recording.UserIds ?? Array.Empty<string>()).Concat(resourceUserViewerRoles.Keys).Distinct().ToArray();
            await UpdateAccessSettings(recording.Id, newValues, apiResourceLinkAccess);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Ошибка при заполнении доступа к записи {recordingUniqueKey}", recording.UniqueKey);
        }
    }

    /// <summary>
    /// Extracts the host of the streaming URL for storage on the recording. It returns null for an
    /// empty URL and unknown when the string is not an absolute URI.
    /// </summary>
    private static string? GetStreamDomain(string? url)
    {
        if (string.IsNullOrEmpty(url))
            return null;

        var host = "unknown";

        try
        {
            var uri = new Uri(url);
            host = uri.Host;
        }
        catch
        {
            // ignored
        }

        return host;
    }

    /// <summary>
    /// Returns the domain's public URL, or null when the lookup has no entry for this domain.
    /// </summary>
    private async Task<string?> ToDomainUrl(string domainId)
    {
        var publicAddresses = await _userDomainsService.GetPublicDomainAddresses([domainId]);
        return publicAddresses.TryGetValue(domainId, out var domainPublicAddress) ? domainPublicAddress.Url : null;
    }

    /// <summary>
    /// Batch callback for ProlongateRecording. It sets LastActivityDate of all buffered recordings
    /// to now plus half the processor's update period, so with a 20-second period the date lands 10
    /// seconds ahead.
    /// </summary>
    private async Task RecordingActivityBatchProcess(ICollection<ConferenceRecording> entitiesToProcess)
    {
        var ids = entitiesToProcess.Select(x => x.Id).ToHashSet();
        var update = Builders<ConferenceRecording>.Update.Set(x => x.LastActivityDate, DateTime.UtcNow.Add(_recordingBatching.UpdatePeriod / 2));
        await _recordingsRepository.TryUpdateMany(r => ids.Contains(r.Id), update);
    }

    /// <summary>
    /// Yields one filter per set criterion. The unconditional not-removed filter comes last, so a
    /// completed enumeration is never empty. The request must be a RecordingsSearchRequestV2,
    /// otherwise InvalidOperationException is thrown at the date step, after the earlier filters
    /// were already yielded.
    /// </summary>
    private async IAsyncEnumerable<Expression<Func<ConferenceRecording, bool>>> BuildFilters(RecordingsSearchRequestBase request, bool invertDates)
    {
        if (request.DomainId != null)
            yield return c => c.DomainId == request.DomainId;

        if (request.Author != null)
            yield return x => x.CreatedBy.Id == request.Author;

        if (request.UploadStatus.HasValue)
            yield return x => x.UploadStatus == request.UploadStatus;

        // Временные ограничения
        var dateRequest = request as RecordingsSearchRequestV2 ?? throw new InvalidOperationException("Unexpected request type: " + request.GetType());
        // With invertDates true, the range is inclusive on both ends: BeginDate <= CreatedDate <=
        // EndDate.
        if (invertDates)
        {
            if (dateRequest.EndDate != null)
                yield return x => dateRequest.EndDate.Value >= x.CreatedDate;
            if (dateRequest.BeginDate != null)
                yield return x => x.CreatedDate >= dateRequest.BeginDate.Value;
        }
        else
        {
            // With invertDates false, BeginDate is applied as an upper bound on CreatedDate and
            // EndDate as a lower bound.
            if (dateRequest.BeginDate != null)
                yield return x => dateRequest.BeginDate.Value >= x.CreatedDate;
            if (dateRequest.EndDate != null)
                yield return x => x.CreatedDate >= dateRequest.EndDate.Value;
        }

        // Имя встречи
        if (request.RoomName != null)
            yield return x => x.RoomName.ToUpper().Contains(request.RoomName.ToUpper());

        // Непустое название
        if (request.NotEmptyTitle)
            yield return x => x.Title != string.Empty;

        // A recording with explicit UserIds matches if any of them is requested. Without UserIds,
        // the check falls back to the participant list.
        if (request.UserIds != null)
            yield return users => users.UserIds == null && users.Participants.Any(p => request.UserIds.Contains(p.UserId)) ||
                                  users.UserIds != null && users.UserIds.Any(x => request.UserIds.Contains(x));

        // Compares whether the messages field is present with the requested flag, so true selects
        // recordings with that data and false selects those without.
        if (request.HasYandexSpeechKit.HasValue)
            yield return users => (users.YandexSpeechKitMessages != null) == request.HasYandexSpeechKit;

        yield return c => !c.IsRemoved;
    }

    private static Expression<Func<ConferenceRecording, bool>> BuildAccessibilityFilter(UserRef user)
    {
        return BuildAccessibilityFilter(user.Id);
    }

    /// <summary>
    /// A recording is visible when the user created it, when it has no link access, when its scope
    /// is Registered or Guests, or when the user is listed in UserIds.
    /// </summary>
    private static Expression<Func<ConferenceRecording, bool>> BuildAccessibilityFilter(string userId)
    {
        return r =>
                   r.CreatedBy.Id == userId ||
                   r._linkAccess == null ||
                   r._linkAccess.Scope == ResourceLinkAccessScope.Registered ||
                   r._linkAccess.Scope == ResourceLinkAccessScope.Guests ||
                   r.UserIds.Any(u => u == userId);
    }

    /// <summary>
    /// Builds a page token for the given sort member from the token string, then a page builder
    /// over the query. The optional filters are attached as OR filters and the optional hash
    /// evaluator is set before the page is read.
    /// </summary>
    private async Task<ProtectedPage<ConferenceRecording>> GetPage<TMember>(IQueryable<ConferenceRecording> recordings,
                                                                            string? pageTokenString,
                                                                            Expression<Func<ConferenceRecording, TMember>> memberSelector,
                                                                            int take,
                                                                            bool ascendingOrder,
                                                                            IList<Expression<Func<ConferenceRecording, bool>>>? filters = null,
                                                                            IHashEvaluator? hashEvaluator = null)
    {
        var pageToken = _paginationService.CreatePageToken(pageTokenString, memberSelector);

        var pageBuilder = _paginationService.CreatePageBuilder(recordings, pageToken, take, ascendingOrder);
        if (filters != null)
            pageBuilder = pageBuilder.WithAdditionalOrFilters(filters);
        if (hashEvaluator != null)
            pageBuilder = pageBuilder.WithHashEvaluator(hashEvaluator);
        return await pageBuilder.GetPage();
    }

    /// <summary>
    /// Lets the entity apply the transcoding result in memory, then writes the seven processing
    /// fields in one update and returns the stored document. A missing document throws
    /// ArgumentException.
    /// </summary>
    private async Task<ConferenceRecording> UpdateProcessingStatus(ConferenceRecording recording,
                                                                   TranscodingInfo processingInfo,
                                                                   List<VideoMediaQuality> qualities,
                                                                   ImageMediaInfo? previewImage,
                                                                   MediaSize mediaSize,
                                                                   bool isCompleted)
    {
        // After a no-video-stream error, the stored duration is kept instead of the transcoder's,
        // which has no video to measure.
        recording.UpdateProcessingStatus(processingInfo.Progress, qualities.ToArray(), previewImage, mediaSize, processingInfo.IsNoVideoStreamError() ? recording.Duration : processingInfo.Duration, isCompleted);

        var changedRecording = await _recordingsRepository.FindOneAndUpdate(
            filter: Builders<ConferenceRecording>.Filter.Eq(x => x.Id, recording.Id),
            updates: Builders<ConferenceRecording>.Update.Set(x => x.UploadStatus, recording.UploadStatus)
                                                           .Set(x => x.Duration, recording.Duration)
                                                           .Set(x => x.Progress, recording.Progress)
                                                           .Set(x => x.Qualities, recording.Qualities)
                                                           .Set(x => x.StorageSize, recording.StorageSize)
                                                           .Set(x => x.PreviewImage, recording.PreviewImage)
                                                           .Set(x => x.FrameSize, recording.FrameSize));
        return changedRecording ?? throw new ArgumentException("Видеозапись не найдена");
    }

    /// <summary>
    /// Audio counterpart of UpdateProcessingStatus. Only status and duration are written.
    /// </summary>
    private async Task<ConferenceRecording> UpdateProcessingStatusAudio(ConferenceRecording recording,
                                                                        AudioProcessingInfo processingInfo,
                                                                        bool isCompleted)
    {
        // After a non-static video stream error, the recording's existing duration is kept;
        // otherwise the duration in seconds from the audio processing is used.
        recording.UpdateProcessingStatusAudio(processingInfo.IsNonStaticVideoStreamError() ? recording.Duration : processingInfo.DurationInSeconds, isCompleted);

        var changedRecording = await _recordingsRepository.FindOneAndUpdate(
            filter: Builders<ConferenceRecording>.Filter.Eq(x => x.Id, recording.Id),
            updates: Builders<ConferenceRecording>.Update.Set(x => x.UploadStatus, recording.UploadStatus)
                                                           .Set(x => x.Duration, recording.Duration));
        return changedRecording ?? throw new ArgumentException("Аудиозапись не найдена");
    }

    /// <summary>
    /// Publishes RecordingUploadCompleteEvent for every recording. External recordings stop there;
    /// the rest are added to storage statistics and announced as ready to DLP and webhooks.
    /// </summary>
    private async Task FinishProcessingRecord(UserDomain domain, ConferenceRecording recording)
    {
        var data = new RecordingUploadCompleteEvent
                   {
                       DomainId = recording.DomainId,
                       RecordingKey = recording.UniqueKey
                   };

        await _messageSender.PublishEventAsync(data);

        if (recording.IsExternal())
        {
            return;
        }

        await _storageStatisticsService.IncrementRecordingSizeStatistics(domain, recording);

        await _dlpRecordingEventsSender.SendRecordingReadyEvent(recording);
        await _webhooksRecordingEventsSender.SendReadyEvent(domain, recording);
    }

    /// <summary>
    /// Deletes every stored file of a recording and of its edited versions: video, qualities,
    /// previews and audio. Each version document is deleted after its files.
    /// </summary>
    private async Task HardDeleteFromStorage(ConferenceRecording recording)
    {
        var domain = await _userDomainsService.GetDomainById(recording.DomainId);

        // Separate sets for video and audio, both ignoring case, so a path shared between the
        // recording and its versions is deleted once per storage.
        var deletedVideoFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var deleteVersionsFiles = async (string? filePath) =>
        {
            if (string.IsNullOrEmpty(filePath) || !deletedVideoFiles.Add(filePath))
                return;

            // Storage is asked to throw on a missing file, so a file that is already gone stops
            // the whole hard delete.
            await GetVideoStorage(recording, domain).DeleteFileAsync(filePath, throwOnMissingFile: true);
            _logger.LogInformation("Файл {filePath} удален из видео-хранилища", filePath);
        };
        var deletedAudioFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var deleteVersionsAudioFiles = async (string? filePath) =>
        {
            if (string.IsNullOrEmpty(filePath) || !deletedAudioFiles.Add(filePath))
                return;

            await GetAudioStorage(recording, domain).DeleteFileAsync(filePath, throwOnMissingFile: true);
            _logger.LogInformation("Файл {filePath} удален из аудио-хранилища", filePath);
        };

        await deleteVersionsAudioFiles(recording.AudioFilePath);

        await deleteVersionsFiles(recording.FilePath);
        if (recording.Qualities != null)
            foreach (var quality in recording.Qualities.Where(x => !string.IsNullOrEmpty(x.FilePath)))
            {
                await deleteVersionsFiles(quality.FilePath);
            }
        await deleteVersionsFiles(recording.PreviewImage?.FilePath);

        // Without the versions repository, edited versions and their files are left untouched.
        if (_modifiedRecordingsRepository is not null)
        {
            var versions = await _modifiedRecordingsRepository.GetAll().Where(x => x.RecordingId == recording.Id).ToListAsync();
            foreach (var version in versions)
            {
                await deleteVersionsFiles(version.Result?.FilePath);
                await deleteVersionsAudioFiles(version.Result?.AudioFilePath);
                if (version.Result?.Qualities != null)
                    foreach (var quality in version.Result.Qualities.Where(x => !string.IsNullOrEmpty(x.FilePath)))
                    {
                        await deleteVersionsFiles(quality.FilePath);
                    }
                await deleteVersionsFiles(version.Result?.PreviewImage?.FilePath);
                await _modifiedRecordingsRepository.DeleteAsync(version);
            }
        }
    }

    /// <summary>
    /// External recordings live in the exported-recording storage, all others in regular recording
    /// storage.
    /// </summary>
    private IFileStorage GetVideoStorage(ConferenceRecording recording, UserDomain domain)
    {
        return GetStorage(recording.IsExternal()
                              ? FileStorageType.ExportedRecording
                              : FileStorageType.Recording,
                          domain);
    }

    /// <summary>
    /// Same split as GetVideoStorage, but for audio storage types.
    /// </summary>
    private IFileStorage GetAudioStorage(ConferenceRecording recording, UserDomain domain)
    {
        return GetStorage(recording.IsExternal()
                              ? FileStorageType.ExportedAudio
                              : FileStorageType.Audio,
                          domain);
    }

    /// <summary>
    /// A null domain falls back to the common storage of that type instead of a per-domain one.
    /// </summary>
    private IFileStorage GetStorage(FileStorageType fileStorageType, UserDomain? domain)
    {
        return domain != null
                   ? _storageFactory.GetStorage(domain, fileStorageType)
                   : _storageFactory.GetCommonStorage(fileStorageType);
    }

    /// <summary>
    /// Quality label under which the transcoder lists the source file, and the same height as the
    /// default frameHeight.
    /// </summary>
    private const string SourceBarrelResolution = "900p";
    private readonly IRecordingsExecutor _pullBroadcastingExecutor;
    private readonly IUserDomainsService _userDomainsService;
    private readonly IUserRolesWebServiceClient _userRolesWebServiceClient;
    private readonly IChatService _chatService;
    private readonly IUsersFeaturesService _features;
    private readonly IUsersService _users;
    private readonly IRecordingsStorageStatisticsService _storageStatisticsService;
    private readonly IRoomStatisticsService _roomStatisticsService;
    private readonly ILogger<RecordingsService> _logger;
    private readonly IMessageSender _messageSender;
    private readonly IFileStorageFactory _storageFactory;
    private readonly IExtendedRepository<ConferenceRecording> _recordingsRepository;
    /// <summary>
    /// Created in the constructor and disposed in Dispose; ProlongateRecording fills it and
    /// RecordingActivityBatchProcess drains it.
    /// </summary>
    private readonly Common.DbEntitiesBatchingProcessor<ConferenceRecording> _recordingBatching;
    private readonly IDlpRecordingEventsSender _dlpRecordingEventsSender;
    private readonly IPaginationService<ConferenceRecording> _paginationService;
    /// <summary>
    /// Null when not supplied to the constructor. HardDeleteFromStorage checks for this before
    /// using it.
    /// </summary>
    private readonly IExtendedRepository<ConferenceRecordingTask>? _modifiedRecordingsRepository;
    private readonly IWebhooksRecordingSender _webhooksRecordingEventsSender;
}
