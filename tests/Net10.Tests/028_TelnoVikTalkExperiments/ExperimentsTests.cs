using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.Experiments;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.Experiments.Models.Rules;
using TelnoVik.Talk.Experiments.Services;
using TelnoVik.Talk.MongoDb.Extensions;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkExperiments;

public class ExperimentsTests : IClassFixture<MongoServerFixture>
{
    private readonly MongoServerFixture _mongo;

    public ExperimentsTests(MongoServerFixture mongo) => _mongo = mongo;

    private IHost StartHost() =>
        new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string?> { ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString }))
            .UseBackyard<ExperimentsModule>()
            .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration)
                                                             .AddCacheConfiguration(context.Configuration, context.HostingEnvironment))
            .Build();

    [Fact]
    public async Task Stores_experiments_and_evaluates_their_rules()
    {
        using var host = StartHost();
        var run = Guid.NewGuid().ToString("N");
        var repository = host.Services.GetRequiredService<IExtendedRepository<ExperimentInfo>>();
        await repository.AddAsync(ExperimentInfo.Create($"users-{run}", 1, new ExperimentRuleBase[] { UserPercentageExperimentRule.Create(0, whitelist: new HashSet<string> { "u-white" }) }, data: "payload"));
        await repository.AddAsync(ExperimentInfo.Create($"domains-{run}", 1, new ExperimentRuleBase[] { DomainPercentageExperimentRule.Create(100) }, domainBlacklist: new[] { "blocked.talk.test" }));
        var experiments = host.Services.GetRequiredService<IExperimentService>();

        Assert.True(await experiments.IsExperimentEnabled($"users-{run}", new ExperimentOptions { UserId = "u-white" }));
        Assert.False(await experiments.IsExperimentEnabled($"users-{run}", new ExperimentOptions { UserId = "u-other" }));
        Assert.True(await experiments.IsExperimentEnabled($"domains-{run}", new ExperimentOptions { DomainAddress = "ok.talk.test" }));
        Assert.False(await experiments.IsExperimentEnabled($"domains-{run}", new ExperimentOptions { DomainAddress = "blocked.talk.test" }));
        Assert.False(await experiments.IsExperimentEnabled($"domains-{run}", new ExperimentOptions { DomainAddress = "ok.talk.test", Scope = ExperimentScope.Unknown }));
        Assert.Equal("payload", await experiments.GetExperimentData($"users-{run}"));

        var enabled = await experiments.GetExperiments(new ExperimentOptions { UserId = "u-white", DomainAddress = "ok.talk.test" });
        Assert.True(enabled.Has($"users-{run}"));
        Assert.True(enabled.Has($"domains-{run}"));
    }
}
