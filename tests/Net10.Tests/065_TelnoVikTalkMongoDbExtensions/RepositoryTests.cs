/*
 * Exercises the Subscriber repositories of a host started per test on the fixture's MongoDB. The
 * tests cover storage and queries, conditional replace, versioned update, the bulk stamp updater
 * and the Mongo health checks. All subscribers in one test instance carry its run GUID as Name, so
 * filters on Name see only that test's documents even when the database is shared.
 */
using Backyard.Data.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using MongoDB.Driver;
using TelnoVik.Talk.MongoDb.Extensions;
using Xunit;

namespace Tests.TelnoVikTalkMongoDbExtensions;

public class RepositoryTests : IClassFixture<MongoServerFixture>, IDisposable
{
    private readonly IHost _host;
    private readonly IExtendedRepository<Subscriber> _repository;
    private readonly string _run = Guid.NewGuid().ToString("N");

    /// <summary>
    /// xUnit constructs the class once per test, so each test starts its own host and Dispose
    /// disposes it.
    /// </summary>
    public RepositoryTests(MongoServerFixture fixture)
    {
        _host = MongoServerFixture.StartHost(fixture.ConnectionString);
        _repository = _host.Services.GetRequiredService<IExtendedRepository<Subscriber>>();
    }

    public void Dispose() => _host.Dispose();

    private Subscriber New(string state) => new() { Name = _run, State = state };

    [Fact]
    public async Task Stores_finds_by_filter_and_by_query_and_deletes()
    {
        var first = New("active");
        var second = New("blocked");
        await _repository.AddAsync(first);
        await _repository.AddAsync(second);
        // AddAsync must have filled Id through the map's string ObjectId generator.
        Assert.False(string.IsNullOrEmpty(first.Id));

        var byFilter = await _repository.Find(Builders<Subscriber>.Filter.Eq(x => x.Name, _run) & Builders<Subscriber>.Filter.Eq(x => x.State, "blocked"));
        Assert.Equal(second.Id, Assert.Single(byFilter).Id);

        // Sorting on State gives a fixed order to compare against: "active" before "blocked".
        var byQuery = await _repository.GetAll().Where(x => x.Name == _run).OrderBy(x => x.State).ToListAsync();
        Assert.Equal(new[] { "active", "blocked" }, byQuery.Select(x => x.State));
        Assert.Equal("active", (await _repository.GetById(first.Id)).State);

        // Delete returns the number of removed documents. One of the two is gone, so a Count on
        // the run name gives 1.
        Assert.Equal(1, await _repository.Delete(Builders<Subscriber>.Filter.Eq(x => x.Id, first.Id)));
        Assert.Null(await _repository.GetById(first.Id));
        Assert.Equal(1, await _repository.Count(Builders<Subscriber>.Filter.Eq(x => x.Name, _run)));
    }

    [Fact]
    public async Task TryUpdateByFilter_replaces_only_while_the_stored_field_holds_the_expected_value()
    {
        var subscriber = New("active");
        await _repository.AddAsync(subscriber);

        subscriber.State = "blocked";
        // The replace goes through only while the stored State is "active". It is, so it succeeds
        // and stores "blocked".
        Assert.True(await _repository.TryUpdateByFilter(subscriber, x => x.State, "active"));

        // The stored state is "blocked" now, so a writer that read "active" loses.
        var stale = New("deleted");
        stale.Id = subscriber.Id;
        Assert.False(await _repository.TryUpdateByFilter(stale, x => x.State, "active"));
        Assert.Equal("blocked", (await _repository.GetById(subscriber.Id)).State);
    }

    [Fact]
    public async Task Version_repository_refuses_an_update_from_a_stale_version()
    {
        var versions = _host.Services.GetRequiredService<IVersionRepository<Subscriber>>();
        var subscriber = New("active");
        await versions.AddAsync(subscriber);
        var copy = await versions.GetById(subscriber.Id);

        subscriber.State = "blocked";
        Assert.True(await versions.TryUpdate(subscriber));
        // A successful TryUpdate raises Version from 0 to 1 on the object passed in.
        Assert.Equal(1, subscriber.Version);

        copy.State = "deleted";
        // The copy still holds Version 0 while the stored one is 1, so the update is refused and
        // the copy's Version stays 0.
        Assert.False(await versions.TryUpdate(copy));
        Assert.Equal(0, copy.Version);
        Assert.Equal("blocked", (await versions.GetById(subscriber.Id)).State);
    }

    [Fact]
    public async Task Bulk_updater_stamps_the_queued_entities_in_one_update()
    {
        var queued = New("active");
        var removed = New("active");
        var untouched = New("active");
        await _repository.AddAllAsync(new[] { queued, removed, untouched });

        using var updater = new EntityBulkUpdater<Subscriber>(_repository, NullLogger.Instance, entityUpdateFieldDefinition: x => x.TouchedAt,
                                                              guaranteedTimeToUpdate: TimeSpan.FromSeconds(1));
        // The loop runs its first (empty) cycle as it is built; queue between cycles, not across one.
        await Task.Delay(200);
        updater.AddEntityIdToUpdate(queued.Id);
        updater.AddEntityIdToUpdate(removed.Id);
        // Removing an id before the next cycle takes it out of the queue, so only queued should
        // get TouchedAt.
        updater.RemoveEntityIdToUpdate(removed.Id);

        var deadline = DateTime.UtcNow.AddSeconds(10);
        // Polls every 50 ms for up to ten seconds, well past the one-second guaranteed update
        // time.
        while ((await _repository.GetById(queued.Id)).TouchedAt == null && DateTime.UtcNow < deadline)
            await Task.Delay(50);

        Assert.NotNull((await _repository.GetById(queued.Id)).TouchedAt);
        Assert.Null((await _repository.GetById(removed.Id)).TouchedAt);
        Assert.Null((await _repository.GetById(untouched.Id)).TouchedAt);
    }

    [Fact]
    public async Task Health_check_reports_the_server_state()
    {
        var healthy = await _host.Services.GetRequiredService<HealthCheckService>().CheckHealthAsync();
        Assert.Equal(HealthStatus.Healthy, healthy.Status);

        // ClosedPort returns a port that was free and has no listener any more. The short timeouts
        // make the checks fail quickly instead of waiting for the default server selection.
        using var downHost = MongoServerFixture.StartHost($"mongodb://127.0.0.1:{MongoServerFixture.ClosedPort()}/talk?serverSelectionTimeoutMS=300&connectTimeoutMS=300");
        var down = await downHost.Services.GetRequiredService<HealthCheckService>().CheckHealthAsync();
        // Only the core database makes the service unhealthy; the common and heavy-load ones degrade it.
        Assert.Equal(HealthStatus.Unhealthy, down.Status);
        // The health report keys its entries by check name, so each ping's own status can be
        // checked apart from the overall one.
        Assert.Equal(HealthStatus.Unhealthy, down.Entries["core_mongodb_ping"].Status);
        Assert.Equal(HealthStatus.Degraded, down.Entries["common_mongodb_ping"].Status);
    }
}
