/*
 * Builds room and domain attendance reports from join-statistics records and stream-viewer
 * records, and returns them as models or writes them as Excel or CSV. GetRoomReportAsync and
 * GetDomainStatisticsAsync do the work: each counts the matching rows against a limit, clamps the
 * end of the range to now, returns an empty model if the range starts in the future, and otherwise
 * merges join intervals into participant rows with user names and room titles. The Write* methods
 * call those builders with a content type that only goes into the audit log, then pass the model
 * to a generator. Every finished or empty report writes an audit event.
 */
using MongoDB.Driver;

using Backyard.Data.Extensions;
using TelnoVik.Talk.Common.Pagination;
using TelnoVik.Talk.Common.Pagination.Extensions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Metrics;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using TelnoVik.Talk.Platform.UserDomains.UsersFeatures;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.Reports;
using TelnoVik.Talk.Rooms.Online;
using TelnoVik.Talk.Rooms.Services;
using TelnoVik.Talk.Rooms.Statistics.Entities;
using TelnoVik.Talk.Rooms.Statistics.Exceptions;
using TelnoVik.Talk.Rooms.Statistics.Reports.Extensions;
using TelnoVik.Talk.Rooms.Statistics.Reports.Models;
using TelnoVik.Talk.Rooms.Statistics.Reports.Models.Stream;
using TelnoVik.Talk.Rooms.Utils;
using TelnoVik.Talk.Translation;
using TelnoVik.Talk.AuditLog.Services;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Statistics.Services;

internal class RoomStatisticsReportService : IRoomStatisticsReportService
{
    /// <summary>
    /// Only the statistics repository, users service and rooms service are null-checked here; the
    /// other dependencies are stored as given.
    /// </summary>
    public RoomStatisticsReportService(
        IExtendedRepository<RoomJoinStatistics> roomStatisticsRepository,
        IUsersService usersService,
        IRoomsService roomService,
        IExtendedRepository<RoomOnlineViewer> roomOnlineViewerRepository,
        IMetricsService metricsService,
        IAuditLogWriter auditLogWriter,
        ILogger<RoomStatisticsReportService> logger,
        IUsersFeaturesService features,
        ExcelReportGenerator<DomainStatisticReportModel> domainStatisticsReportGenerator,
        ExcelReportGenerator<RoomStatisticsReportModel> roomStatisticsReportGenerator,
        ITranslationService translationService
    )
    {
        _roomStatisticsRepository = roomStatisticsRepository ?? throw new ArgumentNullException(nameof(roomStatisticsRepository));
        _usersService = usersService ?? throw new ArgumentNullException(nameof(usersService));
        _roomService = roomService ?? throw new ArgumentNullException(nameof(roomService));
        _roomOnlineViewerRepository = roomOnlineViewerRepository;
        _metricsService = metricsService;
        _auditLogWriter = auditLogWriter;
        _logger = logger;
        _features = features;
        _domainStatisticsReportGenerator = domainStatisticsReportGenerator;
        _roomStatisticsReportGenerator = roomStatisticsReportGenerator;
        _translationService = translationService;
    }

    /// <summary>
    /// The content type passed to the builder is used only in the audit record. Metrics are sent
    /// for the room model before the workbook is written in the domain's language.
    /// </summary>
    public async Task WriteRoomExcelReportAsync(Stream outputStream, UserDomain domain, Actors.Entities.Actor actor, string roomName, DateTimeOffset from, DateTimeOffset to, CancellationToken token = default)
    {
        var roomStatisticsReportModel = await GetRoomReportAsync(domain, roomName, from, to, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", token);

        roomStatisticsReportModel.SendRoomStatisticsReportMetrics(_metricsService, domain, actor);

        await _roomStatisticsReportGenerator.WriteExcelReport(outputStream, roomStatisticsReportModel, domain.GetLanguage(), token);
    }

    public async Task WriteDomainExcelReportAsync(Stream outputStream, UserDomain domain, Actors.Entities.Actor actor, DateTimeOffset from, DateTimeOffset to, CancellationToken token = default)
    {
        var domainStatisticReportModel = await GetDomainStatisticsAsync(domain, actor, from, to, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", token);

        await _domainStatisticsReportGenerator.WriteExcelReport(outputStream, domainStatisticReportModel, domain.GetLanguage(), token);
    }

    /// <summary>
    /// The CSV holds only the per-interval participant rows, not the totals or stream viewers, and
    /// no metrics are sent on this path.
    /// </summary>
    public async Task WriteRoomCsvReportAsync(Stream outputStream, UserDomain domain, string roomName, DateTimeOffset from, DateTimeOffset to, CancellationToken token = default)
    {
        var reportModel = await GetRoomReportAsync(domain, roomName, from, to, "text/csv", token);

        await ReportGenerator.WriteCsvReport(outputStream, reportModel.RoomParticipants, token);
    }

    /// <summary>
    /// Writes one CSV row per merged participant interval. The feature check inside the builder can
    /// throw before anything reaches the stream.
    /// </summary>
    public async Task WriteDomainStatisticsCsvReportAsync(Stream outputStream, UserDomain domain, Actors.Entities.Actor actor, DateTimeOffset from, DateTimeOffset to, CancellationToken token = default)
    {
        var reportModel = await GetDomainStatisticsAsync(domain, actor, from, to, "text/csv", token);

        await ReportGenerator.WriteCsvReport(outputStream, reportModel.Participants, token);
    }

    /// <summary>
    /// The row limit is checked against the raw join records before `to` is clamped, so an
    /// over-large range throws even when `from` is in the future.
    /// </summary>
    public async Task<RoomStatisticsReportModel> GetRoomReportAsync(UserDomain domain, string roomName, DateTimeOffset from, DateTimeOffset to, string? contentType = null, CancellationToken token = default)
    {
        var joinLogQueryable = GetStatisticsQuery(domain, from, to, roomName);

        CheckReportRowsLimit(await joinLogQueryable.CountAsync(token));

        // A future end becomes "now", and every end is shifted into the offset of `from` so later
        // arithmetic shares one offset. For example, `from` at +03:00 and `to` 10:00Z gives `to`
        // 13:00+03:00.
        to = to > DateTimeOffset.UtcNow ? new DateTimeOffset(DateTime.UtcNow).ToOffset(from.Offset) : to.ToOffset(from.Offset);

        // A range that starts in the future still writes the audit event, then returns an empty
        // model without touching users, rooms or stream viewers.
        if (from > DateTimeOffset.UtcNow)
        {
            WriteEventToAuditLog(domain.Id, AuditLogEventType.GetRoomStatisticsReport, from, to, roomName, contentType);
            return CreateEmptyRoomStatisticsReportModel(roomName, from, to);
        }

        // The records are sorted by entry time before being read into memory and passed to
        // MergeIntervals.
        var joinLogTask = joinLogQueryable.OrderBy(x => x.EntryTime).ToListAsync(token);

        var joinLog = await joinLogTask;

        // Blank or whitespace user ids are left out, so guest records add nothing to the user
        // lookup.
        var userIds = joinLog.Where(x => !string.IsNullOrWhiteSpace(x.UserId)).Select(x => x.UserId).Distinct().ToArray();

        var usersMap = await GetUsersMap(userIds);

        // The room can be missing. Then both `room` and `sessionHalls` are null, hall names stay
        // null and the title falls back to `roomName`.
        var room = await _roomService.GetByName(domain.Id, roomName);

        var sessionHalls = room?.SessionHalls?.ToDictionary(hall => hall.Id, hall => hall.Title);

        var participants = joinLog.MergeIntervals().Select(x =>
        {
            usersMap.TryGetValue(x.UserId, out var user);

            string? hallName = null;

            // The statistics query matches both the room name itself and names that start with the
            // room name and "@". Parsing the name gives the session hall id, if there is one,
            // which is then mapped to its title.
            var confRoom = ConferenceRoom.Parse(x.RoomName);
            if (confRoom.SessionHall != null)
                sessionHalls?.TryGetValue(confRoom.SessionHall, out hallName);

            // For guests, the name and id come from the anonymous fields and the email is left
            // null. Registered users are looked up in `usersMap`; if a user is missing, the name
            // and email are null.
            var isAnonymous = x.IsAnonymous();

            var participant = new RoomStatisticsParticipantModel
            {
                ParticipantName = isAnonymous ? x.AnonymousName : user?.GetFormattedUserName(domain.Features.UserAttributes.NameDisplayType),
                ParticipantId = isAnonymous ? x.AnonymousId : x.UserId,
                ParticipantEmail = isAnonymous ? null : user?.Email,
                IsGuest = isAnonymous,
                Participant = isAnonymous ? _translationService.GetLocalizedString("Statistics.Guest", domain.GetLanguage()) : _translationService.GetLocalizedString("Statistics.RegisteredUser", domain.GetLanguage()),
                SessionHall = hallName,
                EntryTime = x.EntryTime + from.Offset,
                ExitTime = (to.UtcDateTime - x.LastActivityTime).TotalSeconds > UserExitDetectionThresholdInSeconds ? x.LastActivityTime + from.Offset : null,
                UrlParams = x.UrlParams,
            };

            return participant;
        }).ToList();

        // Intervals are totalled per participant id, session hall and displayed name, so one
        // person in two halls gets two total rows.
        var userTotalDurationModels = participants
            .GroupBy(x => new
            {
                x.ParticipantId,
                x.SessionHall,
                x.ParticipantName,
            })
            .Select(x =>
            {
                var first = x.First();
                // An interval with no exit time is counted up to `to`. Both sides are clock times
                // in the offset of `from`, because entry times were shifted by that offset and
                // `to` was moved into it. Two intervals of 40 and 50 minutes sum to 1:30:00.
                var duration = x.Aggregate(TimeSpan.Zero, (current, log) => current + ((log.ExitTime ?? to.DateTime) - log.EntryTime));

                return new ParticipantTotalDurationModel
                {
                    ParticipantName = first.ParticipantName,
                    ParticipantEmail = first.ParticipantEmail,
                    IsGuest = first.IsGuest,
                    Participant = first.IsGuest ? _translationService.GetLocalizedString("Statistics.Guest", domain.GetLanguage()) : _translationService.GetLocalizedString("Statistics.RegisteredUser", domain.GetLanguage()),
                    SessionHall = first.SessionHall,
                    Duration = $"{(int)duration.TotalHours:00}:{duration.ToString(@"mm\:ss")}",
                };
            }).OrderBy(x => x.ParticipantName);

        // The stream-viewer list and its build time in seconds both come from
        // GetStreamViewerModels, which returns an empty array and 0 when there are no viewers.
        var (streamStatisticsViewerModels, streamBuildDuration) = await GetStreamViewerModels(domain, roomName, from, to);

        var model = new RoomStatisticsReportModel
        {
            RoomName = !string.IsNullOrEmpty(room?.Title) ? room.Title : roomName,
            ParticipantCount = participants.DistinctBy(x => x.ParticipantId).Count(),
            From = from,
            To = to,
            ParticipantTotalDurations = userTotalDurationModels,
            RoomParticipants = participants.OrderBy(x => x.EntryTime),
            StreamViewers = streamStatisticsViewerModels,
            Metrics = new RoomStatisticsReportMetricsModel
            {
                StreamViewersCount = streamStatisticsViewerModels.Length,
                StreamViewersBuildSecondsDuration = streamBuildDuration,
            },
        };

        // The audit event is written only after the model is built, so a query that throws leaves
        // no audit entry.
        WriteEventToAuditLog(domain.Id, AuditLogEventType.GetRoomStatisticsReport, from, to, roomName, contentType);
        return model;
    }

    /// <summary>
    /// The stopwatch covers the viewer query, the user lookup and the mapping, and the result is
    /// cut to whole seconds. An early return with no viewers reports 0 rather than the elapsed
    /// time.
    /// </summary>
    private async Task<(StreamStatisticsViewerModel[], int)> GetStreamViewerModels(UserDomain domain, string roomName, DateTimeOffset from, DateTimeOffset to)
    {
        var buildDuration = 0;
        var streamStatisticsViewerSw = System.Diagnostics.Stopwatch.StartNew();
        var streamViewers = await GetStreamViewers(domain, roomName, from, to);

        if (!streamViewers.Any())
            return ([], buildDuration);

        var userIds = streamViewers.Where(x => !x.User.IsAnonymous).Select(x => x.User.UserId).Distinct().ToArray();

        var usersMap = await GetUsersMap(userIds);

        var streamViewerModels = streamViewers.Select(viewer =>
        {
            var viewerKey = viewer.User.AnonymousId;
            var viewerName = viewer.User.AnonymousName;
            string? viewerEmail = null;

            // Registered viewers take their name, email and key from the user record and fall back
            // to null if the user is not found. Anonymous viewers keep their anonymous name and
            // id, and their email stays null.
            if (!viewer.User.IsAnonymous)
            {
                usersMap.TryGetValue(viewer.User.UserId, out var user);

                viewerName = user?.GetFormattedUserName(domain.Features.UserAttributes.NameDisplayType);
                viewerEmail = user?.Email;
                viewerKey = user?.Key;
            }

            return new StreamStatisticsViewerModel
            {
                ViewerKey = viewerKey,
                Viewer = viewer.User.IsAnonymous ? _translationService.GetLocalizedString("Statistics.Anonymous", domain.GetLanguage()) : _translationService.GetLocalizedString("Statistics.InternalUser", domain.GetLanguage()),
                ViewerName = viewerName,
                ViewerEmail = viewerEmail,
                IsGuest = viewer.User.IsAnonymous,
                EntryTime = viewer.EntryDate + from.Offset,
                ExitTime = viewer.LastSeenDate + from.Offset,
                GeoInfo = viewer.GeoInfo,
            };
        }).ToArray();

        buildDuration = (int)streamStatisticsViewerSw.Elapsed.TotalSeconds;

        return (streamViewerModels, buildDuration);
    }

    /// <summary>
    /// The order matters. The row limit is checked first, then `to` is clamped, then a future
    /// `from` returns an empty model, and only after that is the DomainReport feature enforced. A
    /// future range therefore returns an empty report without a feature check.
    /// </summary>
    public async Task<DomainStatisticReportModel> GetDomainStatisticsAsync(UserDomain domain, Actors.Entities.Actor actor, DateTimeOffset from, DateTimeOffset to, string? contentType = null, CancellationToken token = default)
    {
        var rjsQueryable = GetStatisticsQuery(domain, from, to);

        CheckReportRowsLimit(await rjsQueryable.CountAsync(token));

        to = to > DateTimeOffset.UtcNow ? new DateTimeOffset(DateTime.UtcNow).ToOffset(from.Offset) : to.ToOffset(from.Offset);

        if (from > DateTimeOffset.UtcNow)
        {
            WriteEventToAuditLog(domain.Id, AuditLogEventType.GetDomainStatisticsReport, from, to, roomName: null, contentType);
            return CreateEmptyDomainStatisticReportModel(domain.Title, from, to);
        }

        await EnsureDomainReportFeature(actor, domain);

        // The records are loaded in batches of 10,000 with up to 15 in parallel. At the same time,
        // two more queries over the same filter fetch the distinct user ids and room names.
        var statisticsTask = rjsQueryable.ToListByBatchAsync(BatchCount, StatisticsGettingParallelism, token);

        var usersTask = Task.Run(async () =>
        {
            var userIds = await rjsQueryable.Where(x => x.UserId != "").Select(x => x.UserId).Distinct().ToArrayAsync(token);
            // The user lookup and the room-title lookup run as separate tasks beside the batch
            // load. All three must finish before `.Result` is read below, which WhenAll
            // guarantees.
            return (await _usersService.GetByIds(userIds)).ToDictionary(x => x.Id, x => x);
        }, token);

        var roomsTask = Task.Run(async () =>
        {
            var roomNames = await rjsQueryable.Where(x => x.RoomName != "").Select(x => x.RoomName).Distinct().ToArrayAsync(token);
            return (await _roomService.GetByNames(domain.Id, roomNames)).ToDictionary(x => x.RoomName, x => x.Title);
        }, token);

        // --- Ожидаем, когда всё готовы ---
        await Task.WhenAll(usersTask, roomsTask, statisticsTask);

        var users = usersTask.Result;
        var rooms = roomsTask.Result;
        var statistics = statisticsTask.Result;

        // The participant sequence is built lazily with OrderBy and Select and is not materialised
        // here. Translation and lookups run each time the report generator enumerates it.
        var participants = statistics.MergeIntervals().OrderBy(x => x.EntryTime)
            .Select(stat =>
            {
                users.TryGetValue(stat.UserId, out var user);
                rooms.TryGetValue(stat.RoomName, out var roomTitle);

                var entryTime = stat.EntryTime + from.Offset;
                // This uses the same 90-second rule as the room report: last activity within the
                // threshold of `to` leaves the exit time null.
                DateTime? exitTime = (to.UtcDateTime - stat.LastActivityTime).TotalSeconds <= UserExitDetectionThresholdInSeconds ? null : stat.LastActivityTime + from.Offset;

                var isAnonymous = stat.IsAnonymous();
                bool isDisabled = user?.Disabled ?? false;

                var participant = new DomainStatisticsParticipantModel
                {
                    RoomId = stat.RoomName,
                    RoomTitle = roomTitle ?? "",
                    ParticipantName = !isAnonymous ? (user?.GetFormattedUserName(domain.Features.UserAttributes.NameDisplayType) ?? "") : stat.AnonymousName,
                    Email = user?.Email ?? "",
                    IsDisabled = isDisabled,
                    Disabled = isDisabled ? _translationService.GetLocalizedString("Statistics.Yes", domain.GetLanguage()) : isAnonymous ? "" : _translationService.GetLocalizedString("Statistics.No", domain.GetLanguage()),
                    IsGuest = isAnonymous,
                    Participant = isAnonymous ? _translationService.GetLocalizedString("Statistics.Guest", domain.GetLanguage()) : _translationService.GetLocalizedString("Statistics.RegisteredUser", domain.GetLanguage()),
                    EntryTime = entryTime,
                    ExitTime = exitTime,
                    LastActivityDate = user?.LastActivityDate ?? null,
                };

                return participant;
            });

        var model = new DomainStatisticReportModel
        {
            Participants = participants,
            DomainTitle = domain.Title,
            From = from,
            To = to,
            RoomCount = statistics.DistinctBy(x => x.RoomName).Count(),
            ParticipantCount = statistics.DistinctBy(x => x.IsAnonymous() ? x.AnonymousId : x.UserId).Count(),
        };

        WriteEventToAuditLog(domain.Id, AuditLogEventType.GetDomainStatisticsReport, from, to, roomName: null, contentType);

        return model;
    }

    /// <summary>
    /// Registered-user actors go through the per-user DomainReport feature check. Any other actor
    /// needs the domain-level feature to be both available and enabled, or a
    /// DomainFeatureForbiddenException is thrown.
    /// </summary>
    private async Task EnsureDomainReportFeature(Actors.Entities.IActorRef actor, UserDomain domain)
    {
        if (actor is RegisteredUserActor userActor)
        {
            await _features.EnsureUserFeature(userActor.Entity, FeatureType.DomainReport);
        }
        else if (!domain.Features.DomainReport.Available || !domain.Features.DomainReport.Enabled)
        {
            throw new DomainFeatureForbiddenException(domain, domain.Features.DomainReport.GetType().Name, "Feature not available");
        }
    }

    /// <summary>
    /// Both ends of the range are inclusive and compared in UTC against entry time. A record that
    /// started before `from` is left out even if it was still active inside the range.
    /// </summary>
    private IQueryable<RoomJoinStatistics> GetStatisticsQuery(UserDomain domain, DateTimeOffset from, DateTimeOffset to, string? roomName = null)
    {
        var rjsQueryable = _roomStatisticsRepository.GetAll()
            .Where(x => x.DomainId == domain.Id && x.EntryTime >= from.UtcDateTime && x.EntryTime <= to.UtcDateTime);

        if (roomName != null)
        {
            // The "@" prefix limits the match to session halls of this room. "lobby" matches
            // "lobby" and "lobby@hall1" but not "lobby2".
            var sessionHallsPrefix = roomName + "@";
            rjsQueryable = rjsQueryable.Where(x => x.RoomName == roomName || x.RoomName.StartsWith(sessionHallsPrefix));
        }

        return rjsQueryable;
    }

    /// <summary>
    /// Exactly 1,000,000 rows is still allowed; the exception is thrown from 1,000,001.
    /// </summary>
    private static void CheckReportRowsLimit(int rowsCount)
    {
        if (rowsCount > StatisticsRowsLimit)
        {
            throw new StatisticTooLargeException("Уменьшите диапазон дат");
        }
    }

    /// <summary>
    /// A viewer is included if either the entry date or the last-seen date falls in the half-open
    /// UTC range [from, to), so viewers who joined before `from` but were seen inside it are kept.
    /// </summary>
    private async Task<RoomOnlineViewer[]> GetStreamViewers(UserDomain domain, string roomName, DateTimeOffset from, DateTimeOffset to)
    {
        var streamViewers = await _roomOnlineViewerRepository
            .GetAll()
            .Where(x => x.DomainId == domain.Id && x.RoomName == roomName
                        && ((x.EntryDate >= from.UtcDateTime && x.EntryDate < to.UtcDateTime) || (x.LastSeenDate >= from.UtcDateTime && x.LastSeenDate < to.UtcDateTime)))
            .OrderBy(x => x.EntryDate)
            .ToArrayAsync();

        // The query above already holds every viewer last seen within the range, those who joined
        // earlier and were still watching included, so this last-seen fallback adds none.
        if (!streamViewers.Any())
        {
            streamViewers = await _roomOnlineViewerRepository
                .GetAll()
                .Where(x => x.DomainId == domain.Id && x.RoomName == roomName && x.LastSeenDate >= from.UtcDateTime && x.LastSeenDate < to.UtcDateTime)
                .OrderBy(x => x.LastSeenDate)
                .ToArrayAsync();
        }

        return streamViewers;
    }

    /// <summary>
    /// "s" formats the dates as sortable local date-times with no offset. RoomName and ContentType
    /// are added only when they are non-empty, so domain reports never log a room.
    /// </summary>
    private void WriteEventToAuditLog(string domainId, AuditLogEventType auditLogEventType, DateTimeOffset from, DateTimeOffset to, string? roomName = null, string? contentType = null)
    {
        var userDataEvent = new Dictionary<string, object>
        {
            ["From"] = from.ToString("s"),
            ["To"] = to.ToString("s"),
        };

        if (!string.IsNullOrEmpty(roomName))
            userDataEvent["RoomName"] = roomName;

        if (!string.IsNullOrEmpty(contentType))
            userDataEvent["ContentType"] = contentType;

        var eventParams = new WriteEventParams(auditLogEventType, domainId) { UserDataEvent = userDataEvent };

        _auditLogWriter.WriteEvent(eventParams, _logger);
    }

    /// <summary>
    /// The map is keyed by user id. The room and stream paths pass ids that were already made
    /// distinct.
    /// </summary>
    private async Task<Dictionary<string, User>> GetUsersMap(string[] userIds)
    {
        return (await _usersService.GetByIds(userIds)).ToDictionary(x => x.Id);
    }

    /// <summary>
    /// The room stays the raw name, because the room's title is not looked up on this early-return
    /// path. Stream viewers are not set here, while both participant collections are set to empty.
    /// </summary>
    private RoomStatisticsReportModel CreateEmptyRoomStatisticsReportModel(string roomName, DateTimeOffset from, DateTimeOffset to)
    {
        return new RoomStatisticsReportModel
        {
            From = from,
            To = to,
            RoomName = roomName,
            Metrics = new RoomStatisticsReportMetricsModel
            {
                StreamViewersCount = 0,
                StreamViewersBuildSecondsDuration = 0,
            },
            RoomParticipants = [],
            ParticipantTotalDurations = [],
        };
    }

    private DomainStatisticReportModel CreateEmptyDomainStatisticReportModel(string domainTitle, DateTimeOffset from, DateTimeOffset to)
    {
        return new DomainStatisticReportModel
        {
            Participants = [],
            DomainTitle = domainTitle,
            From = from,
            To = to,
            RoomCount = 0,
            ParticipantCount = 0,
        };
    }

    /// <summary>
    /// Each batch of join records loaded by ToListByBatchAsync holds this many records.
    /// </summary>
    private const int BatchCount = 10_000;
    /// <summary>
    /// This is the number of batches loaded at the same time for the domain report.
    /// </summary>
    private const int StatisticsGettingParallelism = 15;
    /// <summary>
    /// Last activity within this many seconds of the report end means the participant is treated as
    /// still present.
    /// </summary>
    private const int UserExitDetectionThresholdInSeconds = 90;
    /// <summary>
    /// This is the largest raw record count CheckReportRowsLimit accepts before it throws
    /// StatisticTooLargeException.
    /// </summary>
    private const int StatisticsRowsLimit = 1_000_000;

    private readonly IRoomsService _roomService;
    private readonly IExtendedRepository<RoomJoinStatistics> _roomStatisticsRepository;
    private readonly IExtendedRepository<RoomOnlineViewer> _roomOnlineViewerRepository;
    private readonly IMetricsService _metricsService;
    private readonly IUsersService _usersService;
    private readonly IAuditLogWriter _auditLogWriter;
    private readonly ILogger<RoomStatisticsReportService> _logger;
    private readonly IUsersFeaturesService _features;
    private readonly ExcelReportGenerator<DomainStatisticReportModel> _domainStatisticsReportGenerator;
    private readonly ExcelReportGenerator<RoomStatisticsReportModel> _roomStatisticsReportGenerator;
    private readonly ITranslationService _translationService;
}
