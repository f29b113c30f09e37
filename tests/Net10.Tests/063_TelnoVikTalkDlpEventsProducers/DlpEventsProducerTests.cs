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
using Xunit;

namespace Tests.TelnoVikTalkDlpEventsProducers;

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
    private readonly string _run = Guid.NewGuid().ToString("N")[..12];

    public DlpEventsProducerTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        var settings = new Dictionary<string, string>
        {
            ["MongoDb:CommonConnectionString"] = mongo.ConnectionString,
            ["RegistryAppHost:Url"] = "talk.localhost",
            ["AuditLogService:Host"] = elastic.Url,
            ["AuditLogService:Login"] = "talk",
            ["AuditLogService:Password"] = "secret",
            ["AuditLogService:IndexTemplate"] = "talk-audit-" + _run,
            ["PortalSettings:PortalApiKey"] = Guid.NewGuid().ToString(),
            ["Calendar:HidingSecreteKey"] = "0123456789abcdef0123456789abcdef",
            ["DistributedCache:ConnectionString"] = "localhost:6379",
            ["DistributedCache:Enabled"] = "false",
            ["WebhookIntegration:EncryptionHeadersKey"] = "MDEyMzQ1Njc4OWFiY2RlZg==",
        };
        _host = new HostBuilder()
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(settings))
                .ConfigureServices((context, services) =>
                {
                    services.AddMongoDbContext(context.Configuration);
                    services.AddRegistryAppHostSettings(context.Configuration);
                    services.AddDomainCacheSettings(context.Configuration);
                    services.AddPortalServiceSettings(context.Configuration);
                    services.AddSecretSettings(context.Configuration);
                    services.AddAuditLogSettings(context.Configuration);
                    services.AddWebhookIntegrationSettings(context.Configuration);
                    services.AddCacheConfiguration(context.Configuration, context.HostingEnvironment);
                    services.AddMemoryCache();
                    services.AddSingleton<IMessageSender>(_published);
                })
                .UseBackyard<DlpHostModule>()
                .Build();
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
