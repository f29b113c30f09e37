/*
 * Runs the Talk distributed cache and counter against a real Redis and against the in-memory
 * fallback, building every host from the same AddCacheConfiguration setup. Separate hosts have
 * separate service providers, so a value written through one and read through another must have
 * passed through Redis. Expiry is checked through a host built after the wait. Keys carry a fresh
 * Guid, so test runs that share one Redis never see each other's values.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.DistributedCache.Counter;
using TelnoVik.Talk.DistributedCache.Extensions;
using Xunit;

namespace Tests.TelnoVikTalkDistributedCache;

/// <summary>
/// Needs redis-server on the loopback port given by TALK_TEST_REDIS (default localhost:6379).
/// Two hosts stand for two service instances sharing one Redis.
/// </summary>
public class DistributedCacheTests
{
    /// <summary>
    /// Read once per process; when the variable is unset, the tests use localhost:6379.
    /// </summary>
    private static readonly string RedisConnection = Environment.GetEnvironmentVariable("TALK_TEST_REDIS") ?? "localhost:6379";

    /// <summary>
    /// Each call builds a new host with its own service provider but does not start it.
    /// DistributedCache:Enabled gets bool.ToString(), that is "True" or "False", and "False" makes
    /// the hosts keep their data in memory.
    /// </summary>
    private static IHost StartHost(bool redisEnabled = true) =>
        Host.CreateDefaultBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string?>
                {
                    ["DistributedCache:ConnectionString"] = RedisConnection,
                    ["DistributedCache:Enabled"] = redisEnabled.ToString(),
                }))
            .ConfigureServices((context, services) => services.AddCacheConfiguration(context.Configuration, context.HostingEnvironment))
            .Build();

    [Fact]
    public async Task Values_cached_by_one_instance_are_read_by_another_and_expire()
    {
        using var first = StartHost();
        using var second = StartHost();
        var key = "test-" + Guid.NewGuid();

        // The first instance stores the value with a 5-second lifetime.
        await first.Services.GetRequiredService<ITalkDistributedCache>().Set(key, new[] { "a", "b" }, expiration: TimeSpan.FromSeconds(5));
        var read = await second.Services.GetRequiredService<ITalkDistributedCache>().TryGet<string[]>(key);
        Assert.True(read.HasValue);
        Assert.Equal(new[] { "a", "b" }, read.Value);

        // The wait ends half a second after the lifetime. The host built after it has never held
        // the key, so the miss has to come from Redis.
        await Task.Delay(TimeSpan.FromSeconds(5.5));
        using var third = StartHost();
        Assert.False((await third.Services.GetRequiredService<ITalkDistributedCache>().TryGet<string[]>(key)).HasValue);
    }

    [Fact]
    public async Task Counter_is_shared_between_instances_and_restarts_after_expiry()
    {
        using var first = StartHost();
        using var second = StartHost();
        var key = "test-counter-" + Guid.NewGuid();
        var startedByAStep = key + "-step";
        var startedByADecrement = key + "-down";

        // The counter moves across instances: 0+1=1 on the first host, 1+2=3 on the second and
        // 3-1=2 back on the first. The other two keys are new, so IncrementBy takes one from 0 to
        // 5 and Decrement takes the other from 0 to -1.
        Assert.Equal(1, await first.Services.GetRequiredService<ITalkDistributedCounter>().Increment(key, TimeSpan.FromSeconds(3)));
        Assert.Equal(3, await second.Services.GetRequiredService<ITalkDistributedCounter>().IncrementBy(key, 2, TimeSpan.FromSeconds(3)));
        Assert.Equal(2, await first.Services.GetRequiredService<ITalkDistributedCounter>().Decrement(key, TimeSpan.FromSeconds(3)));
        Assert.Equal(5, await first.Services.GetRequiredService<ITalkDistributedCounter>().IncrementBy(startedByAStep, 5, TimeSpan.FromSeconds(3)));
        Assert.Equal(-1, await first.Services.GetRequiredService<ITalkDistributedCounter>().Decrement(startedByADecrement, TimeSpan.FromSeconds(3)));

        // All three keys had a 3-second lifetime, so after 3.5 s each one is gone, and Increment
        // starts it again at 1, whichever call first created it.
        await Task.Delay(TimeSpan.FromSeconds(3.5));
        Assert.Equal(1, await second.Services.GetRequiredService<ITalkDistributedCounter>().Increment(key, TimeSpan.FromSeconds(3)));
        Assert.Equal(1, await second.Services.GetRequiredService<ITalkDistributedCounter>().Increment(startedByAStep, TimeSpan.FromSeconds(3)));
        Assert.Equal(1, await second.Services.GetRequiredService<ITalkDistributedCounter>().Increment(startedByADecrement, TimeSpan.FromSeconds(3)));
    }

    [Fact]
    public async Task In_memory_cache_keeps_values_per_process_and_expires_them()
    {
        using var first = StartHost(redisEnabled: false);
        using var second = StartHost(redisEnabled: false);
        var cache = first.Services.GetRequiredService<ITalkInMemoryCache>();
        var key = "test-" + Guid.NewGuid();

        // The second GetOrCreate finds v1 and does not use its factory's result, so v2 is never
        // stored.
        var created = await cache.GetOrCreate(key, _ => ValueTask.FromResult("v1"), TimeSpan.FromMilliseconds(500));
        var cached = await cache.GetOrCreate(key, _ => ValueTask.FromResult("v2"), TimeSpan.FromMilliseconds(500));
        Assert.Equal("v1", created);
        Assert.Equal("v1", cached);
        // The second host has its own memory, so the key created in the first host is absent
        // there.
        Assert.False((await second.Services.GetRequiredService<ITalkInMemoryCache>().TryGet<string>(key)).HasValue);

        // One second is twice the 500 ms lifetime.
        await Task.Delay(TimeSpan.FromSeconds(1));
        Assert.False((await cache.TryGet<string>(key)).HasValue);
    }

    [Fact]
    public async Task Counter_falls_back_to_memory_when_the_cache_is_disabled()
    {
        using var host = StartHost(redisEnabled: false);
        var counter = host.Services.GetRequiredService<ITalkDistributedCounter>();
        var key = "test-counter-" + Guid.NewGuid();

        // With Redis turned off, the counter still counts up from 0 and keeps its state inside
        // this host.
        Assert.Equal(1, await counter.Increment(key));
        Assert.Equal(2, await counter.Increment(key));
    }
}
