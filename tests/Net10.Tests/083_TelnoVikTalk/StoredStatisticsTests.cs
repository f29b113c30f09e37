/*
 * Checks the stored domain statistics service against a MongoDB fixture: two increments of the
 * same counter for a new domain must add up. StoredStatisticsHostModule only lists the statistics
 * and MongoDB modules as dependencies. The host is started before use and stopped after.
 */
using Backyard.Data.MongoDb;
using Backyard.Hosting.Microsoft;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics;
using TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Services;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalk083;

[DependsOn(typeof(StoredStatisticsModule), typeof(MongoDbModule))]
public class StoredStatisticsHostModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}

public class StoredStatisticsTests : IClassFixture<MongoServerFixture>
{
    private readonly MongoServerFixture _mongo;

    public StoredStatisticsTests(MongoServerFixture mongo) => _mongo = mongo;

    [Fact]
    public async Task Counter_is_created_by_the_first_increment_and_added_to_by_the_next()
    {
        using var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string> { ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString }))
            .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration))
            .UseBackyard<StoredStatisticsHostModule>()
            .Build();
        await host.StartAsync();
        var statistics = host.Services.GetRequiredService<IDomainStatisticsService>();
        // A fresh GUID domain id means no counter exists yet in the shared MongoDB fixture, so the
        // first increment has to create it.
        var domainId = Guid.NewGuid().ToString("N");

        await statistics.IncrementStatisticsValue(domainId, DomainStatisticsConstants.RecordingSize, 100);
        await statistics.IncrementStatisticsValue(domainId, DomainStatisticsConstants.RecordingSize, 23);

        // 100 then 23 gives 123; if the second increment replaced the value instead of adding to
        // it, the result would be 23.
        Assert.Equal(123, (await statistics.GetDomainStatistics(domainId, DomainStatisticsConstants.RecordingSize)).StatisticsValue);
        await host.StopAsync();
    }
}
