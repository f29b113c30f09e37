/*
 * Provides RoomsHost, the shared host builder, and tests the rooms service, room templates and
 * room webhooks on it. Build fills in-memory settings from the Mongo and Elasticsearch fixtures
 * with the distributed cache turned off, registers the settings the modules read, and puts the
 * given IMessageSender where the bus would be. It lets the caller add registrations before
 * UseBackyard loads the module. NewDomainWithHook stores a domain with one hook. The tests check
 * room lookup, per-domain name uniqueness, moderators added over an already stored room, templates
 * read with domain features, and which room events are published.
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
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using TelnoVik.Talk.Rooms;
using TelnoVik.Talk.Rooms.Entities;
using TelnoVik.Talk.Rooms.Exceptions;
using TelnoVik.Talk.Rooms.Services;
using TelnoVik.Talk.Rooms.Webhooks;
using TelnoVik.Talk.Common.Events;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Models;
using TelnoVik.Talk.Webhooks.Extensions;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkRooms;

/// <summary>What a Talk service host loads next to the rooms module: the audit log.</summary>
[DependsOn(typeof(RoomsModule), typeof(AuditLogModule))]
public class RoomsHostModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}

/// <summary>
/// A Talk service host on the rooms level: user domains, audit log, caches and webhook settings on the replacement
/// servers, with the given sender standing in for the message bus, and the settings a module adds. The rooms,
/// conference-history, DLP, chat and rooms-online tests load their module through it.
/// </summary>
public static class RoomsHost
{
    /// <summary>
    /// TModule is loaded through UseBackyard after all registrations, and run only names the audit
    /// index template.
    /// </summary>
    public static IHost Build<TModule>(MongoServerFixture mongo, ElasticServerFixture elastic, string run, IMessageSender messages, Action<IConfiguration, IServiceCollection> more = null) where TModule : IModule
    {
        // Every value the listed settings methods read is supplied here in memory, so no
        // appsettings file or environment variable is needed.
        var settings = new Dictionary<string, string>
        {
            ["MongoDb:CommonConnectionString"] = mongo.ConnectionString,
            ["RegistryAppHost:Url"] = "talk.localhost",
            ["AuditLogService:Host"] = elastic.Url,
            ["AuditLogService:Login"] = "talk",
            ["AuditLogService:Password"] = "secret",
            ["AuditLogService:IndexTemplate"] = "talk-audit-" + run,
            ["PortalSettings:PortalApiKey"] = Guid.NewGuid().ToString(),
            ["Calendar:HidingSecreteKey"] = "0123456789abcdef0123456789abcdef",
            ["DistributedCache:ConnectionString"] = "localhost:6379",
            ["DistributedCache:Enabled"] = "false",
            ["WebhookIntegration:EncryptionHeadersKey"] = "MDEyMzQ1Njc4OWFiY2RlZg==",
        };
        return new HostBuilder()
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
                   // The sender is registered under IMessageSender, the parameter's static type,
                   // so resolving IMessageSender returns this same instance for tests to cast
                   // back.
                   services.AddSingleton(messages);
                   // The extra registrations run last, after every standard registration, so they
                   // can add services or override earlier ones; passing null skips them.
                   more?.Invoke(context.Configuration, services);
               })
               .UseBackyard<TModule>()
               .Build();
    }

    /// <summary>A stored domain (webhooks on or off) with a hook that takes the given event type; its id.</summary>
    public static async Task<string> NewDomainWithHook(IHost host, string name, bool webhooksOn, WebhookEventType eventType)
    {
        var domain = UserDomain.Create(name, name, UserDomainAuthInfo.Empty);
        // The Webhooks feature is activated only when webhooksOn is true, and the domain is then
        // stored with that state.
        if (webhooksOn)
            domain.Features.Webhooks.Activate();
        await host.Services.GetRequiredService<IUserDomainsService>().Create(domain, $"{name}.talk.localhost");
        // Nothing listens on the hook URL in these tests; they check events given to the message
        // sender, not HTTP deliveries.
        await host.Services.GetRequiredService<IExtendedRepository<Webhook>>().AddAsync(new Webhook
        {
            DomainId = domain.Id,
            Url = "http://127.0.0.1:9/hooks",
            EventTypes = [eventType],
        });
        return domain.Id;
    }
}

public class RoomsServiceTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly IHost _host;
    /// <summary>
    /// Twelve hex characters of a new Guid per test instance, used to keep each test's domain names
    /// apart.
    /// </summary>
    private readonly string _run = Guid.NewGuid().ToString("N")[..12];

    public RoomsServiceTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        _host = RoomsHost.Build<RoomsHostModule>(mongo, elastic, _run, new PublishedMessages());
    }

    /// <summary>
    /// Each test starts its own host, and DisposeAsync stops and disposes it afterwards.
    /// </summary>
    public Task InitializeAsync() => _host.StartAsync();

    public async Task DisposeAsync()
    {
        await _host.StopAsync();
        _host.Dispose();
    }

    [Fact]
    public async Task A_created_room_is_stored_with_its_creator_and_found_by_name()
    {
        var rooms = _host.Services.GetRequiredService<IRoomsService>();
        var domainId = "domain-" + _run;

        await rooms.CreateOrUpdate(Owner.Create("user-1", OwnerType.User), Room.CreateNew(domainId, "daily", "Daily"));

        var found = await rooms.EnsureRoom(domainId, "daily");
        // IsInMemoryRoom being false shows the room was read from storage. A name that was never
        // stored throws RoomNotFoundException instead of returning null.
        Assert.False(found.IsInMemoryRoom);
        Assert.Equal("user-1", found.CreatedBy!.Id);
        await Assert.ThrowsAsync<RoomNotFoundException>(() => rooms.EnsureRoom(domainId, "weekly"));
    }

    [Fact]
    public async Task A_second_room_of_one_name_in_a_domain_is_refused()
    {
        var rooms = _host.Services.GetRequiredService<IRoomsService>();
        var owner = Owner.Create("user-1", OwnerType.User);
        await rooms.CreateOrUpdate(owner, Room.CreateNew("domain-" + _run, "daily", "Daily"));

        // The same domain and name with a different title is refused, while the same name in
        // another domain is accepted, so uniqueness holds per domain.
        await Assert.ThrowsAsync<EntityAlreadyExistsException>(() => rooms.CreateOrUpdate(owner, Room.CreateNew("domain-" + _run, "daily", "Daily again")));
        await rooms.CreateOrUpdate(owner, Room.CreateNew("other-" + _run, "daily", "Daily"));
    }

    [Fact]
    public async Task A_moderator_added_to_a_new_room_that_another_caller_stored_first_lands_on_the_stored_room()
    {
        var rooms = _host.Services.GetRequiredService<IRoomsService>();
        var owner = Owner.Create("user-1", OwnerType.User);
        var domainId = "domain-" + _run;
        await rooms.CreateOrUpdate(owner, Room.CreateNew(domainId, "daily", "Daily"));

        // The room passed in is built anew for a name another call already stored. Both the
        // returned room and a fresh read show exactly one moderator, so the moderator went to the
        // stored room.
        var updated = await rooms.AppendModerators(owner, Room.CreateNew(domainId, "daily", "Daily"), RoomModerator.CreateByUserKey("user-2"));

        Assert.Equal("user-2", Assert.Single(updated.Moderators!).UserKey);
        Assert.Equal("user-2", Assert.Single((await rooms.EnsureRoom(domainId, "daily")).Moderators!).UserKey);
    }

    [Fact]
    public async Task The_stored_template_stays_as_stored_after_a_domain_without_incoming_sip_read_it()
    {
        var templates = _host.Services.GetRequiredService<IRoomTemplateService>();
        var domain = UserDomain.Create("domain-" + _run, "team-" + _run, "Team", UserDomainAuthInfo.Empty);
        // The stored template has SipEnabled set to true.
        await templates.SetDefaultRoomTemplate(domain.Id, new RoomTemplate { DomainId = domain.Id, SipEnabled = true });

        // Reading with domain features applied gives false for this newly created domain, and the
        // read without them still gives the stored true, so the first read changed nothing in
        // storage.
        Assert.False((await templates.GetDefaultRoomTemplate(domain)).SipEnabled);
        Assert.True((await templates.GetDefaultRoomTemplate(domain, shouldApplyDomainFeatures: false)).SipEnabled);
    }

    [Fact]
    public async Task A_room_event_is_published_only_when_the_domain_has_webhooks_on_and_a_hook_takes_it()
    {
        var withHooks = await RoomsHost.NewDomainWithHook(_host, "hooks-" + _run, webhooksOn: true, WebhookEventType.UserConnectedToRoom);
        var hooksOff = await RoomsHost.NewDomainWithHook(_host, "off-" + _run, webhooksOn: false, WebhookEventType.UserConnectedToRoom);
        var sender = _host.Services.GetRequiredService<IWebhooksRoomSender>();

        // This is a disconnected event for a domain whose hook takes only connected events, so
        // nothing is published. The next call has a matching hook but webhooks off, so nothing is
        // published. Only the third call publishes.
        await sender.SendUserDisconnectedFromRoomEvent("daily", withHooks, false, "user-1", null);
        await sender.SendUserConnectedToRoomEvent("daily", hooksOff, false, "user-1", null);
        await sender.SendUserConnectedToRoomEvent("daily", withHooks, false, "user-1", null);

        // Exactly one event among all three calls, and it belongs to the domain with webhooks on.
        var published = Assert.Single(((PublishedMessages)_host.Services.GetRequiredService<IMessageSender>()).Events);
        Assert.Equal(withHooks, Assert.IsType<UserConnectedToRoomWebhookEvent>(published).DomainId);
    }
}
