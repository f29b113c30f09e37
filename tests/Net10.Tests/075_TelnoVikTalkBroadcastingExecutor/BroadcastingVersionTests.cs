/*
 * Tests BroadcastingVersionService on a host whose root module registers the service as a
 * singleton and depends on the experiments, Mongo, audit log and common modules. The host takes
 * its Mongo connection string from MongoServerFixture and its audit log host from
 * ElasticServerFixture. It adds a keyed in-memory cache that is also exposed unkeyed. The test
 * sets two versions in turn, checks that the first becomes the previous version, then expects a
 * rollback to succeed once and the next one to report false.
 */
using Backyard.Data.MongoDb;
using Backyard.Hosting.Microsoft;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Broadcasting.Executors.Version;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Experiments;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkBroadcastingExecutor;

[DependsOn(typeof(ExperimentsModule), typeof(MongoDbModule), typeof(AuditLogModule), typeof(CommonModule))]
public class BroadcastingVersionHostModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IBroadcastingVersionService, BroadcastingVersionService>();
    }
}

/// <summary>
/// Both are xunit class fixtures, so each is built once for the class and passed into the
/// constructor for every test.
/// </summary>
public class BroadcastingVersionTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>
{
    private readonly MongoServerFixture _mongo;
    private readonly ElasticServerFixture _elastic;

    public BroadcastingVersionTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        _mongo = mongo;
        _elastic = elastic;
    }

    [Fact]
    public async Task New_version_keeps_the_old_one_as_previous_and_rollback_brings_it_back_once()
    {
        // The index template takes a new Guid suffix, so each run writes its audit entries under a
        // different index name.
        using var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString,
                ["AuditLogService:Host"] = _elastic.Url,
                ["AuditLogService:Login"] = "talk",
                ["AuditLogService:Password"] = "secret",
                ["AuditLogService:IndexTemplate"] = "talk-audit-" + Guid.NewGuid().ToString("N"),
            }))
            .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration).AddAuditLogSettings(context.Configuration)
                .AddKeyedMemoryCache(context.Configuration, "common")
                .AddSingleton<ITalkInMemoryCache>(sp => sp.GetRequiredKeyedService<ITalkInMemoryCache>("common")))
            .UseBackyard<BroadcastingVersionHostModule>()
            .Build();
        await host.StartAsync();
        var versions = host.Services.GetRequiredService<IBroadcastingVersionService>();

        await versions.SetVersion(new BroadcastingVersion("1.0", 100, []));
        // Setting 2.0 after 1.0 is expected to move 1.0 into PreviousVersion and make 2.0 current.
        await versions.SetVersion(new BroadcastingVersion("2.0", 50, []));
        var info = await versions.GetVersionInfo();

        Assert.Equal("1.0", info.PreviousVersion.Version);
        Assert.Equal("2.0", info.CurrentVersion.Version);
        // The first rollback returns true and restores 1.0; the second returns false and leaves
        // 1.0 current, so the test expects only one previous version to be kept.
        Assert.True(await versions.RollbackVersion());
        Assert.Equal("1.0", (await versions.GetVersionInfo()).CurrentVersion.Version);
        Assert.False(await versions.RollbackVersion());
        Assert.Equal("1.0", (await versions.GetVersionInfo()).CurrentVersion.Version);
        await host.StopAsync();
    }
}
