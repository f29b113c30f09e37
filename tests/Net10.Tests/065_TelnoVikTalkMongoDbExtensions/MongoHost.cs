using System.Net;
using System.Net.Sockets;
using Backyard.Data.MongoDb;
using Backyard.Hosting.Microsoft;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using MongoServer;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.HealthChecks;

namespace Tests.TelnoVikTalkMongoDbExtensions;

public class Subscriber : IHasVersion<string>
{
    public string Id { get; set; }
    public long Version { get; set; }
    public string Name { get; set; }
    public string State { get; set; }
    public DateTime? TouchedAt { get; set; }
}

public class SubscriberMap : MongoClassMap<Subscriber>
{
    public SubscriberMap()
    {
        ToCollection("testSubscribers");
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(BsonType.ObjectId));
    }
}

/// <summary>A module as a Talk part writes one: its entity map and repositories on the 065 contexts.</summary>
[DependsOn(typeof(MongoDbModule), typeof(CommonModule))]
public class SubscribersModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.TryRegisterMongoMap<Subscriber, SubscriberMap>();
        dependencies.AddSingleton<IExtendedRepository<Subscriber>, CoreExtendedRepository<Subscriber>>();
        dependencies.AddSingleton<IVersionRepository<Subscriber>, CoreVersionRepository<Subscriber>>();
        dependencies.AddHealthChecks().AddMongoDbCheck();
    }
}

/// <summary>
/// The MongoDB the tests use: the one the setting MongoDb__CommonConnectionString names (as .ci/run starts it),
/// else the replacement server started here on a free loopback port.
/// </summary>
public sealed class MongoServerFixture : IDisposable
{
    private readonly WireServer _server;

    public MongoServerFixture()
    {
        var shared = new ConfigurationBuilder().AddEnvironmentVariables().Build()["MongoDb:CommonConnectionString"];
        // A database of its own on the shared server, so that tests running side by side never see each other's data.
        if (!string.IsNullOrEmpty(shared))
            ConnectionString = new MongoDB.Driver.MongoUrlBuilder(shared) { DatabaseName = "talk_" + Guid.NewGuid().ToString("N") }.ToString();
        else
        {
            _server = new WireServer(0);
            _server.Start();
            ConnectionString = $"mongodb://127.0.0.1:{_server.Port}/talk";
        }
    }

    public string ConnectionString { get; }

    public void Dispose() => _server?.Dispose();

    /// <summary>A host that loads SubscribersModule through Backyard, its MongoDb contexts on the given connection string.</summary>
    public static IHost StartHost(string connectionString)
    {
        var host = new HostBuilder()
                   .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string> { ["MongoDb:CommonConnectionString"] = connectionString }))
                   .ConfigureServices((context, services) => services.AddMongoDbContext(context.Configuration))
                   .UseBackyard<SubscribersModule>()
                   .Build();
        host.Start();
        return host;
    }

    public static int ClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
