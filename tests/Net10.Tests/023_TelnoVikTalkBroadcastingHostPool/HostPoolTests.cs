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

    [Fact]
    public async Task Recording_goes_to_a_push_host_with_room_and_its_load_is_stored()
    {
        using var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString,
                ["AuditLogService:Host"] = _elastic.Url,
                ["AuditLogService:Login"] = "talk",
                ["AuditLogService:Password"] = "secret",
                ["AuditLogService:IndexTemplate"] = "talk-audit-" + Guid.NewGuid().ToString("N"),
            }))
            .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration).AddAuditLogSettings(context.Configuration))
            .UseBackyard<HostPoolHostModule>()
            .Build();
        await host.StartAsync();
        var pool = host.Services.GetRequiredService<IBroadcastingHostPoolService>();
        await pool.CreateHost(new BroadcastingHostInfo("tcp://pull:2375", true, 80, 800, 200, 50, ["pull"], "pull-host"));
        await pool.CreateHost(new BroadcastingHostInfo("tcp://push:2375", true, 80, 800, 200, 50, [], "push-host"));

        var picked = await pool.FindHostToRecord(isVideoCall: true);

        Assert.Equal("push-host", picked.HostName);
        Assert.Equal(25, (await pool.GetByHostName("push-host")).CurrentCpuUsage);
        await host.StopAsync();
    }
}
