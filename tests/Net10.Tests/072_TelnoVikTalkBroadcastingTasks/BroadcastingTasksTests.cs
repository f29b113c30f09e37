/*
 * Runs integration tests for the broadcasting-task repositories, the task booster and the per-host
 * send history against a host that StartHost builds fresh for each test. StartHost points the
 * Mongo contexts at the class fixture's connection string and the distributed cache at
 * TALK_TEST_REDIS or a local default. It registers the system clock and PublishedMessages as the
 * message sender, then loads BroadcastingTasksHostModule through Backyard. Each test resolves
 * services from that host, drives them, asserts on the outcome and stops the host; the using
 * declaration disposes it afterwards.
 */
using Backyard.Data.MongoDb;
using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Broadcasting.Tasks;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Services;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkBroadcastingTasks;

/// <summary>
/// Registers nothing itself: the services the tests resolve come from the modules in its DependsOn
/// list and from what StartHost adds.
/// </summary>
[DependsOn(typeof(BroadcastingTasksModule), typeof(MongoDbModule), typeof(CommonModule))]
public class BroadcastingTasksHostModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}

/// <summary>
/// One MongoServerFixture serves every test in the class, so all of them write to the same
/// database.
/// </summary>
public class BroadcastingTasksTests : IClassFixture<MongoServerFixture>
{
    private readonly MongoServerFixture _mongo;

    public BroadcastingTasksTests(MongoServerFixture mongo) => _mongo = mongo;

    [Fact]
    public async Task Recording_task_is_reserved_once_by_an_executor_then_started()
    {
        using var host = await StartHost();
        var tasks = host.Services.GetRequiredService<IRecordingTasksRepository>();
        KeyValuePair<string, string>[] labels = [new("recording", "true"), new("pull", "true")];
        // These options differ from Options() only in the first argument, which here is "key"
        // instead of null.
        var options = new RecordingOptions("key", TimeSpan.FromHours(1), DisplayResolutions.FullHd, false, null, null, null,
                                           "creator", default, null, "domain", null, false);
        var created = await tasks.CreateRecordingTask("rec-1", "https://talk.test", labels, options);

        // Reserving with just the recording label is expected to return the task created with both
        // recording and pull labels, so a subset of labels is enough to match.
        var reserved = await tasks.ReserveTask([new("recording", "true")]);

        Assert.Equal(created.Id, reserved.Id);
        // A second reservation with the same label is expected to find nothing, so the task is
        // handed out once.
        Assert.Null(await tasks.ReserveTask([new("recording", "true")]));
        await host.StopAsync();
    }

    /// <summary>
    /// For a frozen task created with null labels, canBeRestart false is expected to end in
    /// Canceled and true in ToStart.
    /// </summary>
    [Theory]
    [InlineData(false, BroadcastingTaskState.Canceled)]
    [InlineData(true, BroadcastingTaskState.ToStart)]
    public async Task A_frozen_task_without_labels_is_canceled_or_started_again(bool canBeRestart, BroadcastingTaskState expected)
    {
        using var host = await StartHost();
        var task = await host.Services.GetRequiredService<IRecordingTasksRepository>().CreateRecordingTask("rec-frozen-" + canBeRestart, "https://talk.test", null, Options());

        // Only isFrozenTask true and the canBeRestart flag vary the outcome; StateOf then reads
        // the stored state back.
        await host.Services.GetRequiredService<IBroadcastingTaskBooster>().BoostTask(task.Id, isFrozenTask: true, canBeRestart: canBeRestart);

        Assert.Equal(expected, await StateOf(host, task.Id));
        await host.StopAsync();
    }

    [Fact]
    public async Task A_recording_whose_retried_task_runs_and_then_is_canceled_is_seen_running_then_canceled()
    {
        using var host = await StartHost();
        var tasks = host.Services.GetRequiredService<IRecordingTasksRepository>();
        var root = await tasks.CreateRecordingTask("rec-retried", "https://talk.test", [new("recording", "true")], Options());
        // RetryTask derives a new task from the root; the null-forgiving use below relies on it
        // returning one.
        var retry = await tasks.RetryTask(root.Id);

        // The state is changed through the retry's SessionToken, not its id, while IsTaskRunning
        // and IsTaskCancelled are queried by the recording id, so they are expected to follow the
        // retry's state.
        await tasks.UpdateTaskState(retry!.SessionToken, BroadcastingTaskState.InProgress, []);
        Assert.True(await tasks.IsTaskRunning("rec-retried"));
        await tasks.CancelTask(retry.Id);
        Assert.True(await tasks.IsTaskCancelled("rec-retried"));
        await host.StopAsync();
    }

    [Fact]
    public async Task A_hosts_task_without_ttl_outlives_a_later_task_with_a_short_ttl()
    {
        using var host = await StartHost();
        var history = host.Services.GetRequiredService<ISendBroadcastingTaskHistory>();
        var hostName = "host-" + Guid.NewGuid().ToString("N");

        // task-1 gets no ttl and task-2 a one-second ttl under the same host name.
        await history.AddBroadcastingTask(hostName, "task-1");
        await history.AddBroadcastingTask(hostName, "task-2", TimeSpan.FromSeconds(1));
        // Waiting 1.5 s puts task-2 half a second past its one-second ttl before the count is
        // taken.
        await Task.Delay(TimeSpan.FromSeconds(1.5));

        // The expired task-2 is pruned only by a removal, so both are still counted.
        Assert.Equal(2, await history.GetBroadcastingTasksCount(hostName));
        await host.StopAsync();
    }

    private async Task<IHost> StartHost()
    {
        // Each call builds and starts a new host; the caller owns it and must stop and dispose it.
        var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString,
                ["DistributedCache:ConnectionString"] = Environment.GetEnvironmentVariable("TALK_TEST_REDIS") ?? "localhost:6379",
            }))
            .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration)
                                                              .AddCacheConfiguration(context.Configuration, context.HostingEnvironment)
                                                              .AddSingleton(TimeProvider.System)
                                                              .AddSingleton<IMessageSender, PublishedMessages>())
            .UseBackyard<BroadcastingTasksHostModule>()
            .Build();
        // StartAsync runs the host's startup before any service is resolved by the test.
        await host.StartAsync();
        return host;
    }

    /// <summary>
    /// Recording options shared by the tests: null first argument, one-hour duration, FullHd, and
    /// fixed values for the remaining positional parameters.
    /// </summary>
    private static RecordingOptions Options() =>
        new(null, TimeSpan.FromHours(1), DisplayResolutions.FullHd, false, null, null, null, "creator", default, null, "domain", null, false);

    /// <summary>
    /// Loads the task by id through the observer repository as a BaseTask; Single throws unless
    /// exactly one task comes back.
    /// </summary>
    private static async Task<BroadcastingTaskState> StateOf(IHost host, string taskId) =>
        (await host.Services.GetRequiredService<IBroadcastingTasksObserverRepository<BaseTask>>().GetByIds<BaseTask>([taskId])).Single().State;
}
