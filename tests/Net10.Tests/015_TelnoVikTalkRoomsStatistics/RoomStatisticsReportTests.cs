/*
 * Integration tests of the room statistics reports, run against the Mongo and Elastic fixtures.
 * Each test gets a host from RoomsHost.Build with the statistics module: the host starts in
 * InitializeAsync and is stopped and disposed in DisposeAsync. Tests seed visits, online viewers,
 * users and rooms through the host's services and repositories, with times backdated from one
 * reference moment. They then read IRoomStatisticsReportService output as a report object, as CSV
 * text or as Excel workbooks parsed with MiniExcel. The last test builds a second host to record
 * visits through IRoomStatisticsService and reads the stored result through the first.
 */
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MiniExcelLibs;
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Metrics.Extensions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Exceptions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Extensions;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.Rooms.Entities;
using TelnoVik.Talk.Rooms.Online;
using TelnoVik.Talk.Rooms.Services;
using TelnoVik.Talk.Rooms.Statistics;
using TelnoVik.Talk.Rooms.Statistics.Entities;
using TelnoVik.Talk.Rooms.Statistics.Services;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Tests.TelnoVikTalkRooms;
using Xunit;

namespace Tests.TelnoVikTalkRoomsStatistics;

public class RoomStatisticsReportTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly IHost _host;
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own 12-character run id,
    /// which goes into domain, user and email names.
    /// </summary>
    private readonly string _run = Guid.NewGuid().ToString("N")[..12];
    /// <summary>
    /// Fixed once per test: every seeded time is this moment minus some minutes, and report ranges
    /// and assertions count back from it too.
    /// </summary>
    private readonly DateTime _now = DateTime.UtcNow;

    private readonly MongoServerFixture _mongo;
    private readonly ElasticServerFixture _elastic;

    public RoomStatisticsReportTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        _mongo = mongo;
        _elastic = elastic;
        _host = BuildHost();
    }

    private IHost BuildHost()
    {
        // Metric settings come from their own in-memory configuration, not from the configuration
        // the host callback receives. The endpoint is a localhost port given by
        // MongoServerFixture.ClosedPort().
        var metrics = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Metric:Endpoint"] = $"http://localhost:{MongoServerFixture.ClosedPort()}/",
            ["Metric:Topic"] = "talk-metrics",
            ["Metric:Key"] = "talk",
        }).Build();
        // Also called by the last test to get a second, independent host over the same fixtures
        // and run id.
        return RoomsHost.Build<RoomStatisticsModule>(_mongo, _elastic, _run, new PublishedMessages(), (configuration, services) =>
        {
            services.AddUsersSettings(configuration);
            services.AddMetricsSettings(metrics);
        });
    }

    public Task InitializeAsync() => _host.StartAsync();

    public async Task DisposeAsync()
    {
        await _host.StopAsync();
        _host.Dispose();
    }

    /// <summary>
    /// Resolves from the class host, not from any extra host a test builds.
    /// </summary>
    private T Get<T>() => _host.Services.GetRequiredService<T>();

    /// <summary>
    /// The display name "Team " plus the run id is what the domain report shows in its first row.
    /// </summary>
    private UserDomain NewDomain() => UserDomain.Create("team-" + _run, "team-" + _run, "Team " + _run, UserDomainAuthInfo.Empty);

    /// <summary>
    /// The visit is stored first, so that TryUpdateOne has a document to change. Then its entry and
    /// last-activity times are overwritten relative to _now: enteredMinutesAgo 50 and
    /// lastSeenMinutesAgo 20 give entry at _now−50 min and last activity at _now−20 min.
    /// </summary>
    private async Task Visit(UserDomain domain, string roomName, string userId, string anonymousId, string anonymousName, int enteredMinutesAgo, int lastSeenMinutesAgo, string urlParams = null)
    {
        var visits = Get<IExtendedRepository<RoomJoinStatistics>>();
        var visit = RoomJoinStatistics.Create(roomName, domain.Id, userId, anonymousId, anonymousName, urlParams);
        await visits.AddAsync(visit);
        await visits.TryUpdateOne(visit.Id, x => x.EntryTime, () => _now.AddMinutes(-enteredMinutesAgo));
        await visits.TryUpdateOne(visit.Id, x => x.LastActivityTime, () => _now.AddMinutes(-lastSeenMinutesAgo));
    }

    [Fact]
    public async Task A_rooms_report_lists_its_visits_as_csv_and_as_excel_from_the_template()
    {
        var domain = NewDomain();
        var user = User.Create(domain, "anna-" + _run, null, "Анна", "Смирнова", null, null, "anna-" + _run + "@example.org", null, null);
        await Get<IUsersService>().CreateUser(user);
        // The room must exist for its title "Планёрка" to appear in the Excel header row checked
        // below.
        await Get<IRoomsService>().CreateOrUpdate(Owner.Create(user.Id, OwnerType.User), Room.CreateNew(domain.Id, "daily", "Планёрка"));
        await Visit(domain, "daily", user.Id, null, null, enteredMinutesAgo: 50, lastSeenMinutesAgo: 20, urlParams: "utm=mail");
        await Visit(domain, "daily", "", "guest-1", "Пётр", enteredMinutesAgo: 30, lastSeenMinutesAgo: 0);
        // A stream viewer in the same room, which feeds the "Трансляция" sheet.
        await Get<IExtendedRepository<RoomOnlineViewer>>().AddAsync(
            RoomOnlineViewer.Create(domain.Id, "daily", UserInfo.CreateAnonymous("Зритель Иван", "viewer-1"), new UserGeoInfo(), "stream-session-1", "stream-1"));
        var reports = Get<IRoomStatisticsReportService>();
        // The range runs from two hours before _now to one hour after, so it covers every seeded
        // time.
        var from = new DateTimeOffset(_now.AddHours(-2));
        var to = new DateTimeOffset(_now.AddHours(1));

        using var csv = new MemoryStream();
        await reports.WriteRoomCsvReportAsync(csv, domain, "daily", from, to);
        using var excel = new MemoryStream();
        await reports.WriteRoomExcelReportAsync(excel, domain, new RegisteredUserActor(domain, user, null), "daily", from, to);

        // Rows are split on CRLF with empty entries dropped: one header plus one row per visit
        // gives the expected 3.
        var lines = Encoding.UTF8.GetString(csv.ToArray()).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(3, lines.Length);
        Assert.Contains("Email", lines[0]);
        Assert.Contains("anna-" + _run + "@example.org", lines[1]);
        Assert.Contains("utm=mail", lines[1]);
        Assert.StartsWith("Пётр,Гость", lines[2]);

        using var workbook = new MemoryStream(excel.ToArray());
        // Without a header row, MiniExcel returns each row as a dictionary keyed by column letter,
        // so sheet[i]["B"] is column B of the i-th row it returns.
        var sheet = MiniExcel.Query(workbook, sheetName: "Участники").Cast<IDictionary<string, object>>().ToList();
        Assert.Equal("Планёрка", sheet[0]["B"]);
        // Excel cells can come back as different numeric types, so the value is converted to
        // double before it is compared.
        Assert.Equal(2d, Convert.ToDouble(sheet[3]["B"]));
        Assert.Equal("Параметры URL", sheet[5]["G"]);
        // Rows after the header (sheet[5]) are the two visits. The guest has no email and yields
        // null, and nothing follows these two rows.
        Assert.Equal(new[] { "anna-" + _run + "@example.org", null }, sheet.Skip(6).Select(r => r["C"] as string));
        Assert.Equal("utm=mail", sheet[6]["G"]);
        Assert.Null(sheet[7]["F"]);
        var viewers = MiniExcel.Query(workbook, sheetName: "Трансляция").Cast<IDictionary<string, object>>().ToList();
        // Row 0 of the viewers sheet is its header, so row 1 is the one seeded viewer.
        Assert.Equal(("Зритель Иван", "Анонимный"), (viewers[1]["A"], viewers[1]["B"]));
    }

    [Fact]
    public async Task Visits_of_one_participant_merge_into_one_row_when_the_next_starts_within_two_minutes_of_the_last()
    {
        var domain = NewDomain();
        // Guest-1's visits: [60,50], then [49,40], which starts one minute after 50 and merges
        // into 60–40. Then [45,44], which lies inside 60–40 and leaves the end at 40. Then
        // [30,20], which starts ten minutes after 40 and opens a new row.
        await Visit(domain, "daily", "", "guest-1", "Пётр", enteredMinutesAgo: 60, lastSeenMinutesAgo: 50);
        await Visit(domain, "daily", "", "guest-1", "Пётр", enteredMinutesAgo: 49, lastSeenMinutesAgo: 40);
        await Visit(domain, "daily", "", "guest-1", "Пётр", enteredMinutesAgo: 45, lastSeenMinutesAgo: 44);
        await Visit(domain, "daily", "", "guest-1", "Пётр", enteredMinutesAgo: 30, lastSeenMinutesAgo: 20);
        await Visit(domain, "daily", "", "guest-2", "Павел", enteredMinutesAgo: 39, lastSeenMinutesAgo: 35);

        // The expected rows come out ordered by entry time: guest-2's 39–35 falls between
        // guest-1's two merged rows. ParticipantCount counts distinct participants, which gives 2.
        var report = await Get<IRoomStatisticsReportService>().GetRoomReportAsync(domain, "daily", new DateTimeOffset(_now.AddHours(-2)), new DateTimeOffset(_now));

        // Elapsed times are turned back into whole minutes with Math.Round before they are
        // compared.
        Assert.Equal(new[] { ("guest-1", 60, 40), ("guest-2", 39, 35), ("guest-1", 30, 20) },
                     report.RoomParticipants!.Select(x => (x.ParticipantId, (int)Math.Round((_now - x.EntryTime).TotalMinutes), (int)Math.Round((_now - x.ExitTime!.Value).TotalMinutes))));
        Assert.Equal(2, report.ParticipantCount);
    }

    [Fact]
    public async Task A_viewer_who_joined_before_the_range_and_watched_into_it_is_listed_beside_one_who_joined_within_it()
    {
        var domain = NewDomain();
        var viewers = Get<IExtendedRepository<RoomOnlineViewer>>();
        // Иван entered 90 minutes ago, before the one-hour range, and was last seen 30 minutes
        // ago, inside it. Мария's 20–10 lies fully inside.
        foreach (var (name, enteredMinutesAgo, lastSeenMinutesAgo) in new[] { ("Иван", 90, 30), ("Мария", 20, 10) })
        {
            var viewer = RoomOnlineViewer.Create(domain.Id, "daily", UserInfo.CreateAnonymous(name, "viewer-" + name), new UserGeoInfo(), "session-" + name, "stream-1");
            await viewers.AddAsync(viewer);
            await viewers.TryUpdateOne(viewer.Id, x => x.EntryDate, () => _now.AddMinutes(-enteredMinutesAgo));
            await viewers.TryUpdateOne(viewer.Id, x => x.LastSeenDate, () => _now.AddMinutes(-lastSeenMinutesAgo));
        }

        var report = await Get<IRoomStatisticsReportService>().GetRoomReportAsync(domain, "daily", new DateTimeOffset(_now.AddHours(-1)), new DateTimeOffset(_now));

        Assert.Equal(new[] { "Иван", "Мария" }, report.StreamViewers.Select(x => x.ViewerName));
    }

    [Fact]
    public async Task A_participants_total_time_over_a_multi_day_range_keeps_the_hours_past_a_day()
    {
        var domain = NewDomain();
        // Each visit lasts 840 minutes (3000−2160 and 1500−660), which is 14 hours. The second
        // starts 660 minutes after the first ends, so they stay separate.
        await Visit(domain, "daily", "", "guest-1", "Пётр", enteredMinutesAgo: 3000, lastSeenMinutesAgo: 2160);
        await Visit(domain, "daily", "", "guest-1", "Пётр", enteredMinutesAgo: 1500, lastSeenMinutesAgo: 660);

        var report = await Get<IRoomStatisticsReportService>().GetRoomReportAsync(domain, "daily", new DateTimeOffset(_now.AddDays(-3)), new DateTimeOffset(_now));

        // 14 h + 14 h totals 28 hours, which is expected as "28:00:00" with hours past 24 kept,
        // not rolled into days.
        Assert.Equal("28:00:00", Assert.Single(report.ParticipantTotalDurations!).Duration);
    }

    [Fact]
    public async Task A_session_halls_visit_counts_for_its_room_under_the_halls_title_and_a_room_with_a_longer_name_does_not()
    {
        var domain = NewDomain();
        var room = Room.CreateNew(domain.Id, "daily", "Планёрка");
        // Hall "h1" of room "daily" is what the visit to "daily@h1" below is expected to resolve
        // to.
        room.SessionHalls = [new SessionHall { Id = "h1", Title = "Малый зал", Color = "red" }];
        await Get<IRoomsService>().CreateOrUpdate(Owner.Create("admin", OwnerType.User), room);
        await Visit(domain, "daily@h1", "", "guest-1", "Пётр", enteredMinutesAgo: 30, lastSeenMinutesAgo: 10);
        // "daily2" starts with "daily" but is another room, and must not be counted.
        await Visit(domain, "daily2", "", "guest-2", "Павел", enteredMinutesAgo: 30, lastSeenMinutesAgo: 10);

        var report = await Get<IRoomStatisticsReportService>().GetRoomReportAsync(domain, "daily", new DateTimeOffset(_now.AddHours(-1)), new DateTimeOffset(_now));

        var participant = Assert.Single(report.RoomParticipants!);
        Assert.Equal(("Пётр", "Малый зал"), (participant.ParticipantName, participant.SessionHall));
        Assert.NotNull(participant.ExitTime);
    }

    [Fact]
    public async Task An_international_domain_gets_its_room_report_from_the_english_template()
    {
        var domain = NewDomain();
        // The flag is set only on the in-memory domain passed to the service. The test does not
        // save the domain.
        domain.IsInternational = true;
        await Visit(domain, "daily", "", "guest-1", "Peter", enteredMinutesAgo: 30, lastSeenMinutesAgo: 0);

        using var excel = new MemoryStream();
        await Get<IRoomStatisticsReportService>().WriteRoomExcelReportAsync(excel, domain, new AnonymousActor(domain), "daily",
                                                                           new DateTimeOffset(_now.AddHours(-1)), new DateTimeOffset(_now));

        using var workbook = new MemoryStream(excel.ToArray());
        Assert.Equal(new[] { "Participants", "Total time", "Stream" }, MiniExcel.GetSheetNames(workbook));
        var sheet = MiniExcel.Query(workbook, sheetName: "Participants").Cast<IDictionary<string, object>>().ToList();
        // As in the Russian template, sheet[5] is the header row and sheet[6] the first visit.
        Assert.Equal(("Name", "User type"), (sheet[5]["A"], sheet[5]["B"]));
        Assert.Equal(("Peter", "Guest"), (sheet[6]["A"], sheet[6]["B"]));
    }

    [Fact]
    public async Task The_domain_report_lists_the_visits_of_every_room_only_where_the_domain_has_the_domain_report_feature()
    {
        var domain = NewDomain();
        // The application's expiry is a day after _now, and it acts as the caller of the domain
        // report.
        var application = DomainApplication.Create(domain.Id, "CRM", "reports", _now.AddDays(1), new Dictionary<ScopeType, ScopeRestrictionType>(), TargetApiType.Public, null, "admin");
        await Visit(domain, "daily", "", "guest-1", "Пётр", enteredMinutesAgo: 30, lastSeenMinutesAgo: 10);
        await Visit(domain, "weekly", "", "guest-2", "Павел", enteredMinutesAgo: 20, lastSeenMinutesAgo: 0);
        var reports = Get<IRoomStatisticsReportService>();
        var from = new DateTimeOffset(_now.AddHours(-1));
        var to = new DateTimeOffset(_now);

        // The feature is toggled on the domain object handed to the service. The first call must
        // throw, and the second call on the same object must produce the workbook.
        domain.Features.DomainReport.SwitchOff();
        await Assert.ThrowsAsync<DomainFeatureForbiddenException>(() => reports.WriteDomainExcelReportAsync(new MemoryStream(), domain, new ApplicationActor(domain, application), from, to));

        domain.Features.DomainReport.Activate();
        using var excel = new MemoryStream();
        await reports.WriteDomainExcelReportAsync(excel, domain, new ApplicationActor(domain, application), from, to);

        using var workbook = new MemoryStream(excel.ToArray());
        var sheet = MiniExcel.Query(workbook, sheetName: "Статистика").Cast<IDictionary<string, object>>().ToList();
        // Column B holds the domain's display name, then 2 and 2 for the two visits seeded in two
        // rooms.
        Assert.Equal(("Team " + _run, 2d, 2d), (sheet[0]["B"], Convert.ToDouble(sheet[3]["B"]), Convert.ToDouble(sheet[4]["B"])));
        // Rows from the eighth on list each visit's name in column A and its room in column D.
        Assert.Equal(new[] { ("Пётр", "daily"), ("Павел", "weekly") }, sheet.Skip(7).Select(r => ((string)r["A"], (string)r["D"])));
    }

    [Fact]
    public async Task A_visit_left_before_its_first_batch_is_still_saved_once()
    {
        var domain = NewDomain();
        // A second host whose IRoomStatisticsService records visits. Its stop comes before the
        // read below, so that whatever it recorded is in Mongo by then.
        var recorder = BuildHost();
        await recorder.StartAsync();
        var statistics = recorder.Services.GetRequiredService<IRoomStatisticsService>();
        await statistics.Add("session-1", "daily", domain.Id, null, "guest-1", "Пётр", null, "web", false, null, null);
        // Guest-1's session is removed right after it is added, ahead of guest-2's add.
        statistics.Remove("session-1", "daily");
        await statistics.Add("session-2", "daily", domain.Id, null, "guest-2", "Павел", null, "web", false, null, null);
        await recorder.StopAsync();
        recorder.Dispose();

        // The read goes through the class host over the same Mongo fixture. The new domain's id
        // keeps other tests' visits out.
        var saved = Get<IExtendedRepository<RoomJoinStatistics>>().GetAll().Where(x => x.DomainId == domain.Id).ToList();
        // Exactly one record for each guest is expected: guest-1's early-removed visit is neither
        // lost nor stored twice.
        Assert.Equal(new[] { "guest-1", "guest-2" }, saved.Select(x => x.AnonymousId).OrderBy(x => x));
    }
}
