/*
 * Checks the DLP events producer in a host built by RoomsHost on the shared Mongo and
 * search-server fixtures, with published messages captured in a PublishedMessages instance. A
 * satisfied send requirement must publish a RoomMessageSentEvent carrying the room's current
 * conference key. An unsatisfied requirement must publish nothing.
 */
using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.ConferencesHistory.Services;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Dlp.EventsProducers;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using TelnoVik.Talk.Webhooks.Extensions;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Tests.TelnoVikTalkRooms;
using Xunit;

namespace Tests.TelnoVikTalkDlpEventsProducers;

/// <summary>
/// DependsOn brings in the producer, audit-log and common modules, and the module itself registers
/// nothing.
/// </summary>
[DependsOn(typeof(DlpEventsProducersModule), typeof(AuditLogModule), typeof(CommonModule))]
public class DlpHostModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}

public class DlpEventsProducerTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly IHost _host;
    private readonly PublishedMessages _published = new();
    /// <summary>
    /// Twelve hex characters of a GUID, passed to the host builder and used in the domain ids, keep
    /// each test instance's data apart.
    /// </summary>
    private readonly string _run = Guid.NewGuid().ToString("N")[..12];

    /// <summary>
    /// xUnit builds a new instance per test, so every test gets its own host and capture list,
    /// started in InitializeAsync and stopped in DisposeAsync.
    /// </summary>
    public DlpEventsProducerTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        _host = RoomsHost.Build<DlpHostModule>(mongo, elastic, _run, _published);
    }

    public Task InitializeAsync() => _host.StartAsync();

    public async Task DisposeAsync()
    {
        await _host.StopAsync();
        _host.Dispose();
    }

    [Fact]
    public async Task A_room_message_event_is_published_with_the_current_conference_key()
    {
        var producer = _host.Services.GetRequiredService<IDlpEventsProducer>();
        var domainId = "domain-" + _run;

        await producer.Produce(new DlpSendRequirement(true), new RoomMessageSentEvent { DomainId = domainId, RoomName = "daily", Message = "hello" });

        // Reading the room's current conference after producing must give the one whose key the
        // published event carries.
        var current = await _host.Services.GetRequiredService<IConferencesHistoryService>().GetOrAddCurrentConference(domainId, "daily");
        var sent = Assert.Single(_published.Events.OfType<RoomMessageSentEvent>());
        Assert.Equal(current.Key, sent.ConferenceKey);
    }

    [Fact]
    public async Task An_unsatisfied_requirement_publishes_nothing()
    {
        var producer = _host.Services.GetRequiredService<IDlpEventsProducer>();

        await producer.Produce(new DlpSendRequirement(false), new RoomMessageSentEvent { DomainId = "domain-" + _run, RoomName = "daily", Message = "hello" });

        Assert.Empty(_published.Events.OfType<RoomMessageSentEvent>());
    }
}
