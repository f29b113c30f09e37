/*
 * Tests the conference history service and its webhook sender on a RoomsHost built with
 * ConferencesHostModule, the Mongo and Elasticsearch fixtures, and a PublishedMessages sender that
 * records what is published. Each test gets its own run id for domain names and the audit index
 * template. The tests check three things: a finished conference is listed only for its participant
 * and a new current conference replaces it; adding the same content twice publishes nothing more;
 * and a webhook batch skips a domain that is not found while still publishing for the other.
 */
using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MongoDB.Bson;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Events;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.ConferencesHistory;
using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.ConferencesHistory.Events;
using TelnoVik.Talk.ConferencesHistory.Models;
using TelnoVik.Talk.ConferencesHistory.Services;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Extensions;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Tests.TelnoVikTalkRooms;
using Xunit;

namespace Tests.TelnoVikTalkConferencesHistory;

/// <summary>
/// This module adds no registrations; loading it loads the modules named in DependsOn.
/// </summary>
[DependsOn(typeof(ConferenceHistoryModule), typeof(AuditLogModule), typeof(CommonModule))]
public class ConferencesHostModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}

public class ConferencesHistoryTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly IHost _host;
    /// <summary>
    /// Twelve hex characters of a new Guid. xUnit creates a new class instance for each test, so
    /// every test gets its own run id.
    /// </summary>
    private readonly string _run = Guid.NewGuid().ToString("N")[..12];

    public ConferencesHistoryTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        _host = RoomsHost.Build<ConferencesHostModule>(mongo, elastic, _run, new PublishedMessages());
    }

    /// <summary>
    /// xUnit calls InitializeAsync before each test and DisposeAsync after it, so each test works
    /// on its own started host.
    /// </summary>
    public Task InitializeAsync() => _host.StartAsync();

    public async Task DisposeAsync()
    {
        await _host.StopAsync();
        _host.Dispose();
    }

    [Fact]
    public async Task A_finished_conference_is_listed_for_its_participant_only()
    {
        var history = _host.Services.GetRequiredService<IConferencesHistoryService>();
        var domainId = "domain-" + _run;
        // This creates two current conferences in one domain. Only daily gets a participant and an
        // end time, so weekly must not be listed.
        var finished = await history.GetOrAddCurrentConference(domainId, "daily");
        await history.GetOrAddCurrentConference(domainId, "weekly");

        finished.Participants.Add(new ConferenceParticipant("user-1", null, null));
        finished.EndTime = DateTime.UtcNow;
        // Once EndTime is set and the conference is stored through this call, a later
        // GetOrAddCurrentConference for daily returns a different key, as the last assertion
        // checks.
        await history.UpdateFinishedConferences([finished]);

        var listed = await history.GetConferences(new GetConferencesRequest { DomainId = domainId, User = UserRef.Create("user-1") });
        Assert.Equal(finished.Key, Assert.Single(listed).Key);
        // user-2 took part in no conference, so the same domain lists nothing for it.
        Assert.Empty(await history.GetConferences(new GetConferencesRequest { DomainId = domainId, User = UserRef.Create("user-2") }));
        Assert.NotEqual(finished.Key, (await history.GetOrAddCurrentConference(domainId, "daily", useCache: false)).Key);
    }

    [Fact]
    public async Task Content_added_again_to_the_current_conference_sends_no_events()
    {
        var history = _host.Services.GetRequiredService<IConferencesHistoryService>();
        // The registered IMessageSender is the PublishedMessages instance given to RoomsHost, so
        // the cast holds and Events lists everything published.
        var events = ((PublishedMessages)_host.Services.GetRequiredService<IMessageSender>()).Events;
        var record = new ConferenceContent(ContentType.Record, "record-1");
        await history.AddContentToCurrentConference("domain-" + _run, "daily", record);
        // The count is taken after the first add, which may publish more than one event; the
        // second add must leave it unchanged.
        var sent = events.Count;

        await history.AddContentToCurrentConference("domain-" + _run, "daily", record);

        Assert.Single(events.OfType<ConferenceContentAddedEvent>());
        Assert.Equal(sent, events.Count);
    }

    [Fact]
    public async Task A_webhook_batch_with_a_removed_domain_still_sends_the_events_of_the_others()
    {
        var withHooks = await RoomsHost.NewDomainWithHook(_host, "hooks-" + _run, webhooksOn: true, WebhookEventType.ArtifactsReady);
        // A new ObjectId matches no stored domain, so the first conference in the batch belongs to
        // a domain that is not found.
        var removed = ObjectId.GenerateNewId().ToString();

        await _host.Services.GetRequiredService<IWebhooksConferencesSender>()
                   .SendWebhookEvents([new ConferenceHistory("daily", removed, DateTime.UtcNow), new ConferenceHistory("daily", withHooks, DateTime.UtcNow)]);

        // Exactly one event is published: the unknown domain adds none and does not stop the event
        // for withHooks.
        var published = Assert.Single(((PublishedMessages)_host.Services.GetRequiredService<IMessageSender>()).Events);
        Assert.Equal(withHooks, Assert.IsType<ArtifactsReadyWebhookEvent>(published).DomainId);
    }
}
