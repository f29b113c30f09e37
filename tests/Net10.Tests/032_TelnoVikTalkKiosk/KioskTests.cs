/*
 * Builds a Backyard host around a kiosk module from in-memory configuration (Mongo, the audit log
 * over the Elastic fixture, metrics, portal and user-roles client settings) and checks creating
 * and deleting kiosks. A loopback HTTP server answers the user-roles client: a GET returns the
 * roles held in _roles, and any other method gets the status in _changeStatus. Tests change those
 * two fields between calls to steer the answers, then inspect the recorded requests. Each
 * KioskHost's Run suffix keeps domain ids, kiosk keys and the audit index name apart between hosts
 * that share the fixtures.
 */
using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.Kiosk;
using TelnoVik.Talk.Kiosk.Domain;
using TelnoVik.Talk.Metrics.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.UserRoles.WebService.Client;
using Tests.TelnoVikTalkClientCommon;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.TelnoVikTalkKiosk;

/// <summary>
/// A Talk host with a kiosk module (and through it users, gadgets, user domains) on the Mongo replacement; the
/// user-roles web service is the given loopback stand-in, or nothing listening.
/// </summary>
public sealed class KioskHost<TModule> : IAsyncDisposable where TModule : class, IModule
{
    public IHost Host { get; }
    /// <summary>
    /// The first twelve of a Guid's 32 hex characters.
    /// </summary>
    public string Run { get; } = Guid.NewGuid().ToString("N")[..12];

    public KioskHost(MongoServerFixture mongo, ElasticServerFixture elastic, string userRolesUrl = null)
    {
        var settings = new Dictionary<string, string>
        {
            ["MongoDb:CommonConnectionString"] = mongo.ConnectionString,
            ["RegistryAppHost:Url"] = "talk.localhost",
            ["AuditLogService:Host"] = elastic.Url,
            ["AuditLogService:Login"] = "talk",
            ["AuditLogService:Password"] = "secret",
            ["AuditLogService:IndexTemplate"] = "talk-audit-" + Run,
            ["PortalSettings:PortalApiKey"] = Guid.NewGuid().ToString(),
            ["Calendar:HidingSecreteKey"] = "0123456789abcdef0123456789abcdef",
            ["Metric:Endpoint"] = $"http://localhost:{MongoServerFixture.ClosedPort()}/",
            ["Metric:Topic"] = "talk-metrics",
            ["Metric:Key"] = "talk",
            ["Metric:BufferCapacity"] = "100",
            ["Metric:SendPeriodInMs"] = "100",
            ["UserRolesWebServiceClient:Url"] = userRolesUrl ?? $"http://127.0.0.1:{MongoServerFixture.ClosedPort()}/",
            ["UserRolesWebServiceClient:ApiKey"] = "roles-key",
        };
        Host = new HostBuilder()
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(settings))
                .ConfigureServices((context, services) =>
                {
                    services.AddMongoDbContext(context.Configuration);
                    services.AddRegistryAppHostSettings(context.Configuration);
                    services.AddDomainCacheSettings(context.Configuration);
                    services.AddPortalServiceSettings(context.Configuration);
                    services.AddSecretSettings(context.Configuration);
                    services.AddAuditLogSettings(context.Configuration);
                    services.AddMetricsSettings(context.Configuration);
                    services.AddSingleton<ILog>(new SilentLog());
                    // Memory caches are registered under four keys, and the unkeyed
                    // ITalkInMemoryCache resolves to the "common" one, so keyed and unkeyed
                    // lookups share that instance.
                    foreach (var name in new[] { "common", "UsersServiceById", "UsersServiceByEmail", "UsersServiceByKey" })
                        services.AddKeyedMemoryCache(context.Configuration, name);
                    services.AddSingleton<ITalkInMemoryCache>(sp => sp.GetRequiredKeyedService<ITalkInMemoryCache>("common"));
                    // Messages the modules send are captured by a PublishedMessages singleton.
                    services.AddSingleton<IMessageSender, PublishedMessages>();
                    services.AddUserRolesWebServiceClientSettings(context.Configuration);
                    services.AddMemoryCache();
                })
                .UseBackyard<TModule>()
                .Build();
    }

    public T Get<T>() => Host.Services.GetRequiredService<T>();

    /// <summary>
    /// All three strings derive from Run, so repeated calls on one host yield domains with the same
    /// values.
    /// </summary>
    public UserDomain NewDomain() => UserDomain.Create("team-" + Run, "team-" + Run, "Team " + Run, UserDomainAuthInfo.Empty);

    /// <summary>A blocked kiosk does not count against the tariff, so a domain without the kiosk feature may hold it.</summary>
    public Task<KioskDaemon> NewBlockedKiosk(UserDomain domain, string key)
        => Get<IKioskDaemonService>().Create(domain, Owner.Create("admin-" + Run, OwnerType.User), key,
                                             new KioskDaemonCreateParameters("Hall " + Run, null, null, KioskDaemonStatus.Blocked, null));

    /// <summary>
    /// Stops the host before disposing it, so hosted services are stopped first.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await Host.StopAsync();
        Host.Dispose();
    }
}

public class KioskTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly KioskHost<KioskModule> _host;
    private readonly LoopbackHttpServer _userRoles;

    /// <summary>The user-roles stand-in: every user holds the roles in _roles; a change of roles is answered with _changeStatus.</summary>
    public KioskTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        // The lambda reads _roles and _changeStatus when each request arrives, so changes made
        // later in a test affect later answers. Though declared below the constructor, their
        // initializers run before its body. Initially a GET returns a roleRefs array holding kiosk
        // and viewer; with _roles empty the array is empty.
        _userRoles = new LoopbackHttpServer(r => r.Method == "GET" ? (200, $$"""{"roleRefs":[{{_roles}}]}""") : (_changeStatus, "{}"));
        _host = new KioskHost<KioskModule>(mongo, elastic, _userRoles.Url);
    }

    private string _roles = """{"roleId":"kiosk"},{"roleId":"viewer"}""";
    private int _changeStatus = 200;

    public Task InitializeAsync() => _host.Host.StartAsync();
    public async Task DisposeAsync()
    {
        await _host.DisposeAsync();
        _userRoles.Dispose();
    }

    [Fact]
    public async Task A_created_kiosk_is_found_by_its_key_with_its_own_user()
    {
        var kiosks = _host.Get<IKioskDaemonService>();
        var domain = _host.NewDomain();
        var created = await _host.NewBlockedKiosk(domain, "Hall-" + _host.Run);

        // The lookup uses the key in upper case after creating it in mixed case, and creating
        // again with the lower-case key must throw KioskDaemonAlreadyExistsException, so keys are
        // matched without regard to case.
        var found = await kiosks.GetByKey("HALL-" + _host.Run);
        Assert.Equal(created.Id, found.Id);
        Assert.Equal(KioskDaemonStatus.Blocked, found.Status);
        Assert.False(string.IsNullOrEmpty(found.UserId));
        await Assert.ThrowsAsync<global::TelnoVik.Talk.Kiosk.Exceptions.KioskDaemonAlreadyExistsException>(() => _host.NewBlockedKiosk(domain, "hall-" + _host.Run));
    }

    [Fact]
    public async Task A_deleted_kiosks_user_is_removed_and_leaves_its_roles_at_the_user_roles_service()
    {
        var domain = _host.NewDomain();
        var kiosk = await _host.NewBlockedKiosk(domain, "Lobby-" + _host.Run);

        await _host.Get<IKioskDaemonService>().Delete(domain, kiosk.Id);

        Assert.True((await _host.Get<IUsersService>().GetById(kiosk.UserId)).Removed);
        // Deleting is expected to read the kiosk user's roles once and then send one PATCH to the
        // same domain-and-user path. The PATCH carries the configured API key header, and its
        // removedRoleIds lists every role the GET returned, in the same order.
        Assert.Equal(new[] { ("GET", $"/v1/domains/{domain.Id}/users/{kiosk.UserId}/roles"), ("PATCH", $"/v1/domains/{domain.Id}/users/{kiosk.UserId}/roles") },
                     _userRoles.Requests.Select(r => (r.Method, r.PathAndQuery)));
        Assert.Equal("roles-key", _userRoles.Requests[1].Headers["X-API-Key"]);
        using var change = System.Text.Json.JsonDocument.Parse(_userRoles.Requests[1].Body);
        Assert.Equal(new[] { "kiosk", "viewer" }, change.RootElement.GetProperty("removedRoleIds").EnumerateArray().Select(x => x.GetString()));
    }

    [Fact]
    public async Task A_kiosk_user_without_roles_gets_no_change_and_a_failing_user_roles_service_does_not_stop_the_deletion()
    {
        var domain = _host.NewDomain();
        var kiosks = _host.Get<IKioskDaemonService>();
        var bare = await _host.NewBlockedKiosk(domain, "Bare-" + _host.Run);
        var refused = await _host.NewBlockedKiosk(domain, "Refused-" + _host.Run);

        // With _roles empty the first user has no roles, and no PATCH is expected for it. The
        // status 500 answer to the second user's PATCH must then not stop that kiosk and its user
        // from being removed.
        _roles = "";
        await kiosks.Delete(domain, bare.Id);
        _roles = """{"roleId":"kiosk"}""";
        _changeStatus = 500;
        await kiosks.Delete(domain, refused.Id);

        // One GET per deletion; Distinct lets the client repeat the failing PATCH, but every PATCH
        // must target the refused kiosk's user.
        Assert.Equal(2, _userRoles.Requests.Count(r => r.Method == "GET"));
        Assert.Equal(new[] { $"/v1/domains/{domain.Id}/users/{refused.UserId}/roles" },
                     _userRoles.Requests.Where(r => r.Method == "PATCH").Select(r => r.PathAndQuery).Distinct());
        Assert.Null(await kiosks.GetById(domain.Id, refused.Id));
        Assert.True((await _host.Get<IUsersService>().GetById(refused.UserId)).Removed);
    }
}
