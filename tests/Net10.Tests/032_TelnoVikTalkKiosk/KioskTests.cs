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
using TelnoVik.Talk.Permissions.Services;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.TelnoVikTalkKiosk;

/// <summary>The user roles web service is a host of its own; the tests keep the calls.</summary>
public class RecordedUserRoles : IUserRolesService
{
    public List<string> DeletedUsers { get; } = new();

    public Task DeleteUserFromRoles(UserDomain domain, string userId, global::TelnoVik.Talk.AuditLog.AuditLogInfo auditLogInfo)
    {
        DeletedUsers.Add(userId);
        return Task.CompletedTask;
    }
}

/// <summary>A Talk host with a kiosk module (and through it users, gadgets, user domains) on the Mongo replacement.</summary>
public sealed class KioskHost<TModule> : IAsyncDisposable where TModule : class, IModule
{
    public IHost Host { get; }
    public string Run { get; } = Guid.NewGuid().ToString("N")[..12];

    public KioskHost(MongoServerFixture mongo, ElasticServerFixture elastic)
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
                    foreach (var name in new[] { "common", "UsersServiceById", "UsersServiceByEmail", "UsersServiceByKey" })
                        services.AddKeyedMemoryCache(context.Configuration, name);
                    services.AddSingleton<ITalkInMemoryCache>(sp => sp.GetRequiredKeyedService<ITalkInMemoryCache>("common"));
                    services.AddSingleton<IMessageSender, PublishedMessages>();
                    services.AddSingleton<IUserRolesService, RecordedUserRoles>();
                    services.AddMemoryCache();
                })
                .UseBackyard<TModule>()
                .Build();
    }

    public T Get<T>() => Host.Services.GetRequiredService<T>();

    public UserDomain NewDomain() => UserDomain.Create("team-" + Run, "Team " + Run, UserDomainAuthInfo.Empty);

    /// <summary>A blocked kiosk does not count against the tariff, so a domain without the kiosk feature may hold it.</summary>
    public Task<KioskDaemon> NewBlockedKiosk(UserDomain domain, string key)
        => Get<IKioskDaemonService>().Create(domain, Owner.Create("admin-" + Run, OwnerType.User), key,
                                             new KioskDaemonCreateParameters("Hall " + Run, null, null, KioskDaemonStatus.Blocked, null));

    public async ValueTask DisposeAsync()
    {
        await Host.StopAsync();
        Host.Dispose();
    }
}

public class KioskTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly KioskHost<KioskModule> _host;

    public KioskTests(MongoServerFixture mongo, ElasticServerFixture elastic) => _host = new KioskHost<KioskModule>(mongo, elastic);

    public Task InitializeAsync() => _host.Host.StartAsync();
    public Task DisposeAsync() => _host.DisposeAsync().AsTask();

    [Fact]
    public async Task A_created_kiosk_is_found_by_its_key_with_its_own_user()
    {
        var kiosks = _host.Get<IKioskDaemonService>();
        var domain = _host.NewDomain();
        var created = await _host.NewBlockedKiosk(domain, "Hall-" + _host.Run);

        var found = await kiosks.GetByKey("HALL-" + _host.Run);
        Assert.Equal(created.Id, found.Id);
        Assert.Equal(KioskDaemonStatus.Blocked, found.Status);
        Assert.False(string.IsNullOrEmpty(found.UserId));
        await Assert.ThrowsAsync<global::TelnoVik.Talk.Kiosk.Exceptions.KioskDaemonAlreadyExistsException>(() => _host.NewBlockedKiosk(domain, "hall-" + _host.Run));
    }
}
