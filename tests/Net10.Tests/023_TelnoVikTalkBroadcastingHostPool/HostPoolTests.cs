/*
 * Tests the broadcasting host pool service. Each test starts its own host over a fresh database
 * and audit index, registers two hosts, then asks the pool for a host to record on. One test
 * checks that the host with an empty list argument is picked over the one listing pull, and that
 * its stored CPU usage becomes 25. The other checks that the computed count of available video
 * calls equals the number of allocations FindHostToRecord makes before returning null.
 */
using Backyard.Data.MongoDb;
using Backyard.Hosting.Microsoft;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Broadcasting.HostPool;
using TelnoVik.Talk.Broadcasting.HostPool.Domain;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkBroadcastingHostPool;

/// <summary>
/// The empty ConfigureDependencies adds nothing beyond what the listed modules register.
/// </summary>
[DependsOn(typeof(BroadcastingHostPoolModule), typeof(MongoDbModule), typeof(AuditLogModule), typeof(CommonModule))]
public class HostPoolHostModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}

public class HostPoolTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>
{
    private readonly MongoServerFixture _mongo;
    private readonly ElasticServerFixture _elastic;

    public HostPoolTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        _mongo = mongo;
        _elastic = elastic;
    }

    // Each test its own database, so that neither sees the other's hosts.
    private IHost StartHost()
    {
        var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["MongoDb:CommonConnectionString"] = new MongoDB.Driver.MongoUrlBuilder(_mongo.ConnectionString) { DatabaseName = "pool_" + Guid.NewGuid().ToString("N") }.ToString(),
                ["AuditLogService:Host"] = _elastic.Url,
                ["AuditLogService:Login"] = "talk",
                ["AuditLogService:Password"] = "secret",
                ["AuditLogService:IndexTemplate"] = "talk-audit-" + Guid.NewGuid().ToString("N"),
            }))
            .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration).AddAuditLogSettings(context.Configuration))
            .UseBackyard<HostPoolHostModule>()
            .Build();
        // Start blocks until the hosted services have started, so the pool can be used as soon as
        // the host is returned.
        host.Start();
        return host;
    }

    [Fact]
    public async Task Recording_goes_to_a_push_host_with_room_and_its_load_is_stored()
    {
        using var host = StartHost();
        var pool = host.Services.GetRequiredService<IBroadcastingHostPoolService>();
        await pool.CreateHost(new BroadcastingHostInfo("tcp://pull:2375", true, 80, 800, 200, 50, ["pull"], "pull-host"));
        await pool.CreateHost(new BroadcastingHostInfo("tcp://push:2375", true, 80, 800, 200, 50, [], "push-host"));

        var picked = await pool.FindHostToRecord(isVideoCall: true);

        Assert.Equal("push-host", picked.HostName);
        // One allocated video call raises the stored CPU usage to 25, the per-call share worked
        // out in the next test.
        Assert.Equal(25, (await pool.GetByHostName("push-host")).CurrentCpuUsage);
        await host.StopAsync();
    }

    [Fact]
    public async Task Available_video_count_is_what_allocations_fit()
    {
        using var host = StartHost();
        var pool = host.Services.GetRequiredService<IBroadcastingHostPoolService>();
        // 200 on 800 is 25 per video call, so 80 hold three; a weight of 0 takes the default of 200.
        await pool.CreateHost(new BroadcastingHostInfo("tcp://a:2375", true, 80, 800, 200, 50, [], "a"));
        await pool.CreateHost(new BroadcastingHostInfo("tcp://b:2375", true, 80, 800, 0, 0, [], "b"));

        // Counted before any allocation: a and b each fit three calls, so 3 + 3 = 6, with b
        // reaching its share through the default weight.
        var available = await pool.CalculateAvailableMcuCount();
        var allocated = 0;
        // Allocating until null must reach exactly the computed count, and afterwards the count
        // drops to 0, which ties the two calculations together.
        while (await pool.FindHostToRecord(isVideoCall: true) != null)
            allocated++;

        Assert.Equal(6, available);
        Assert.Equal(available, allocated);
        Assert.Equal(0, await pool.CalculateAvailableMcuCount());
        await host.StopAsync();
    }
}
