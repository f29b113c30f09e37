/*
 * Builds a host from TalkHostBase, with a file log sink set through command-line arguments, plus
 * two background services, and checks the stop order and the log output. Worker registers Uploader
 * as its stop dependency in its constructor. Each service adds its name to a shared static list
 * once its stopping token fires, so the list records which one stopped first. Worker also logs a
 * MongoCommandException, whose server reply must show up destructured in the compact JSON log.
 */
using System.Net;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Core.Clusters;
using MongoDB.Driver.Core.Connections;
using MongoDB.Driver.Core.Servers;
using TelnoVik.Talk.Common.Host;
using TelnoVik.Talk.Common.Host.BackgroundService;
using Xunit;

namespace Tests.TelnoVikTalkCommonHost;

/// <summary>
/// The test classes that build a host through UseSerilog, which sets the static Serilog.Log.Logger that the host's
/// logger factory writes through: they run one after another, so that no host's log goes to another's logger.
/// </summary>
[CollectionDefinition(Name)]
public sealed class StaticSerilogHosts
{
    public const string Name = "Hosts on the static Serilog logger";
}

[Collection(StaticSerilogHosts.Name)]
public class TalkHostTests
{
    [Fact]
    public async Task Host_starts_its_modules_logs_through_serilog_and_stops_services_after_their_stop_dependencies()
    {
        var logPath = Path.Combine(Path.GetTempPath(), $"talk-host-{Guid.NewGuid():N}.log");
        // The arguments bind Serilog's first sink to a file with the compact JSON formatter, so
        // the log can be searched for "@mt" message templates.
        var host = new TestHost([
            "--Serilog:MinimumLevel:Default=Information",
            "--Serilog:WriteTo:0:Name=File",
            $"--Serilog:WriteTo:0:Args:path={logPath}",
            "--Serilog:WriteTo:0:Args:formatter=Serilog.Formatting.Compact.CompactJsonFormatter, Serilog.Formatting.Compact",
        ]).Build();
        // The list is static and outlives each host in the process, so it is cleared before
        // starting.
        StopLog.Stopped.Clear();

        await host.StartAsync();
        var worker = host.Services.GetRequiredService<Worker>();
        // Waiting for Started ensures both log calls have run before the host is stopped.
        await worker.Started.Task.WaitAsync(TimeSpan.FromSeconds(10));
        await host.StopAsync();
        host.Dispose();

        // The host stops services in reverse order of registration (Worker first), but Worker waits for Uploader.
        Assert.Equal(["Uploader", "Worker"], StopLog.Stopped);
        var log = File.ReadAllText(logPath);
        File.Delete(logPath);
        Assert.Contains("\"@mt\":\"Worker started\"", log);
        // TalkHostBase's exception enrichment with the MongoDB destructurer.
        Assert.Contains("\"CodeName\":\"DuplicateKey\"", log);
    }

    private sealed class TestHost(string[] args) : TalkHostBase<TestHost, TestHostModule>(args);

    public sealed class TestHostModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddSingleton<Uploader>();
            dependencies.AddSingleton<Worker>();
            // Both hosted-service registrations resolve the singletons, so the Uploader that
            // Worker registered as a dependency is the same instance the host stops.
            dependencies.AddHostedService(sp => sp.GetRequiredService<Uploader>());
            dependencies.AddHostedService(sp => sp.GetRequiredService<Worker>());
        }
    }

    private static class StopLog
    {
        public static readonly List<string> Stopped = [];
    }

    public sealed class Uploader : StopDependsBackgroundService
    {
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // ContinueWith swallows the cancellation. The name is therefore recorded when stopping
            // is signalled, instead of the method ending in a TaskCanceledException.
            await Task.Delay(Timeout.Infinite, stoppingToken).ContinueWith(_ => { });
            StopLog.Stopped.Add(nameof(Uploader));
        }
    }

    public sealed class Worker : StopDependsBackgroundService
    {
        private readonly ILogger<Worker> _logger;

        public Worker(Uploader uploader, ILogger<Worker> logger)
        {
            _logger = logger;
            HostedServiceStopDependenciesMap.Register(this, uploader);
        }

        public TaskCompletionSource Started { get; } = new();

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            _logger.LogInformation("Worker started");
            // The exception needs a connection id, and building one opens no connection.
            var connectionId = new ConnectionId(new ServerId(new ClusterId(), new DnsEndPoint("localhost", 27017)));
            // The reply document holds the code and codeName that the log must show destructured.
            _logger.LogError(new MongoCommandException(connectionId, "insert failed", new BsonDocument("insert", "rooms"),
                                                       new BsonDocument { { "ok", 0 }, { "code", 11000 }, { "codeName", "DuplicateKey" } }),
                             "Write failed");
            Started.SetResult();
            await Task.Delay(Timeout.Infinite, stoppingToken).ContinueWith(_ => { });
            StopLog.Stopped.Add(nameof(Worker));
        }
    }
}
