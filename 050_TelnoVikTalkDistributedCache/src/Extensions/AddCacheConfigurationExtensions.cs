/*
 * Registers the caching services in dependency injection, all built on FusionCache and exposed as
 * HybridCache. AddCacheConfiguration binds the DistributedCache section and registers it, a Redis
 * connection factory and a counter with an in-memory fallback. It then builds a default cache with
 * a Redis second level and backplane, a keyed memory-only cache and a keyed cross-service cache.
 * Each builder gets its own size-limited MemoryCache. Redis is added only when a connection string
 * is set and the configuration is enabled.
 */
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Hybrid;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Caching.StackExchangeRedis;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.DistributedCache.Configurations;
using TelnoVik.Talk.DistributedCache.Connection;
using TelnoVik.Talk.DistributedCache.Counter;
using TelnoVik.Talk.DistributedCache.HybridCaching;

using StackExchange.Redis;

using ZiggyCreatures.Caching.Fusion;
using ZiggyCreatures.Caching.Fusion.Backplane.StackExchangeRedis;
using ZiggyCreatures.Caching.Fusion.Serialization.SystemTextJson;

namespace TelnoVik.Talk.DistributedCache.Extensions;

public static class AddCacheConfigurationExtensions
{
    /// <summary>
    /// Used as the backplane channel prefix and the Redis client name; an instance name is placed
    /// in front of it.
    /// </summary>
    private const string BaseChannelPrefix = "CacheBackplane_v1";
    /// <summary>
    /// Key of the memory-only cache that also answers unkeyed ITalkInMemoryCache requests.
    /// </summary>
    private const string CommonMemoryCacheKey = "MemoryCacheKey";

    public static IServiceCollection AddCacheConfiguration(this IServiceCollection dependencies, IConfiguration configuration, IHostEnvironment hostEnvironment)
    {
        var distributedCacheConfiguration = configuration.GetDistributedCacheConfiguration();
        var instanceName = hostEnvironment.ApplicationName;

        dependencies.AddSingleton(Options.Create(distributedCacheConfiguration));
        dependencies.AddSingleton(distributedCacheConfiguration);
        dependencies.AddSingleton<IRedisConnectionFactory>(sp => new RedisConnectionFactory(distributedCacheConfiguration.ConnectionString, instanceName, sp.GetRequiredService<ILogger<RedisConnectionFactory>>()));
        // The counter receives both a RedisCounter and an InMemoryCounter; TalkDistributedCounter
        // chooses between them.
        dependencies.AddSingleton<ITalkDistributedCounter>(sp => new TalkDistributedCounter(
                                                               sp.GetRequiredService<DistributedCacheConfiguration>(),
                                                               new RedisCounter(sp.GetRequiredService<IRedisConnectionFactory>(), sp.GetRequiredService<ILogger<RedisCounter>>()),
                                                               new InMemoryCounter()));

        // Created here rather than by the container, so this exact MemoryCache instance becomes
        // the default cache's local layer.
        var memoryCache = CreateMemoryCache(distributedCacheConfiguration.MemoryCacheLimit);
        dependencies.CreateFusionBuilder(distributedCacheConfiguration, memoryCache)
                    .WithDistributedCache(distributedCacheConfiguration, hostEnvironment.ApplicationName)
                    .AsHybridCache();

        dependencies.AddKeyedMemoryCache(configuration, CommonMemoryCacheKey, distributedCacheConfiguration.MemoryCacheLimit);
        dependencies.AddSingleton<ITalkDistributedCache, TalkDistributedCache>();
        // Forwards to the keyed registration, so the unkeyed and keyed ITalkInMemoryCache resolve
        // to the same singleton.
        dependencies.AddSingleton<ITalkInMemoryCache>(sp => sp.GetRequiredKeyedService<ITalkInMemoryCache>(CommonMemoryCacheKey));

        // No instance name is passed, so the Redis keys and backplane channel carry only the base
        // prefix. With Size 1 per entry, the 10000 limit caps the local layer at 10000 entries.
        dependencies.AddKeyedHybridCache(configuration, "CrossServicesCache", 10000);

        return dependencies;
    }

    public static IServiceCollection AddKeyedMemoryCache(this IServiceCollection dependencies, IConfiguration configuration, string key, long? inMemorySizeLimit = null)
    {
        ArgumentNullException.ThrowIfNull(key, nameof(key));

        var distributedCacheConfiguration = configuration.GetDistributedCacheConfiguration();
        var memoryCache = CreateMemoryCache(inMemorySizeLimit);
        // Memory-only, because WithDistributedCache is not applied; TalkInMemoryCache receives
        // both the HybridCache and the MemoryCache it wraps.
        dependencies.CreateFusionBuilder(distributedCacheConfiguration, memoryCache)
                    .AsKeyedHybridCache(key);
        dependencies.AddKeyedSingleton<ITalkInMemoryCache>(key,
                                                           (sp, _) => new TalkInMemoryCache(sp.GetRequiredKeyedService<HybridCache>(key),
                                                                                            memoryCache,
                                                                                            sp.GetRequiredService<ILogger<TalkInMemoryCache>>()));
        return dependencies;
    }

    public static IServiceCollection AddKeyedHybridCache(this IServiceCollection dependencies, IConfiguration configuration, string key, long? inMemorySizeLimit = null, string? instanceName = null)
    {
        ArgumentNullException.ThrowIfNull(key, nameof(key));

        var distributedCacheConfiguration = configuration.GetDistributedCacheConfiguration();
        var memoryCache = CreateMemoryCache(inMemorySizeLimit);
        dependencies.CreateFusionBuilder(distributedCacheConfiguration, memoryCache)
                    .WithDistributedCache(distributedCacheConfiguration, instanceName)
                    .AsKeyedHybridCache(key);
        dependencies.AddKeyedSingleton<ITalkDistributedCache>(key, (sp, _) => new TalkDistributedCache(sp.GetRequiredKeyedService<HybridCache>(key), sp.GetRequiredService<ILogger<TalkDistributedCache>>()));
        return dependencies;
    }

    /// <summary>
    /// Each entry defaults to Size 1 because a MemoryCache with a SizeLimit needs a size on every
    /// entry; the limit therefore counts entries. Duration comes from configuration, and fail-safe
    /// is off.
    /// </summary>
    private static IFusionCacheBuilder CreateFusionBuilder(this IServiceCollection dependencies, DistributedCacheConfiguration distributedCacheConfiguration, IMemoryCache memoryCache) =>
        dependencies.AddFusionCache()
                    .WithSerializer(new FusionCacheSystemTextJsonSerializer())
                    .WithDefaultEntryOptions(
                         new FusionCacheEntryOptions
                             {
                                 Duration                 = distributedCacheConfiguration.AbsoluteExpirationRelativeToNow,
                                 Size                     = 1,
                                 IsFailSafeEnabled        = false,
                                 FailSafeThrottleDuration = TimeSpan.FromSeconds(30)
                             })
                    .WithMemoryCache(memoryCache);

    private static IFusionCacheBuilder WithDistributedCache(this IFusionCacheBuilder fusionCacheBuilder, DistributedCacheConfiguration distributedCacheConfiguration, string? instanceName = null)
    {
        // With no connection string, or with Enabled false, the builder is returned unchanged and
        // the cache has no second level or backplane.
        if (string.IsNullOrEmpty(distributedCacheConfiguration.ConnectionString) || !distributedCacheConfiguration.Enabled)
            return fusionCacheBuilder;

        var connection = ConfigurationOptions.Parse(distributedCacheConfiguration.ConnectionString);
        // For example, instance name Orders gives OrdersCacheBackplane_v1, and null gives
        // CacheBackplane_v1, so caches with different instance names do not share backplane
        // messages. RedisCache also uses InstanceName to prefix its keys.
        var connectionId = instanceName == null ? BaseChannelPrefix : $"{instanceName}{BaseChannelPrefix}";
        connection.ChannelPrefix = RedisChannel.Literal(connectionId);
        connection.ClientName = connectionId;
        fusionCacheBuilder = fusionCacheBuilder.WithDistributedCache(new RedisCache(new RedisCacheOptions { Configuration = distributedCacheConfiguration.ConnectionString, InstanceName = instanceName }))
                                               .WithBackplane(new RedisBackplane(new RedisBackplaneOptions { ConfigurationOptions = connection }));
        return fusionCacheBuilder;
    }

    /// <summary>
    /// CompactionPercentage 0.1 removes about a tenth of the entries when the cache compacts after
    /// going over its limit; a null limit leaves the cache unbounded.
    /// </summary>
    private static MemoryCache CreateMemoryCache(long? sizeLimit = null)
        => new(new MemoryCacheOptions
            {
                SizeLimit = sizeLimit,
                CompactionPercentage = 0.1
            });

    /// <summary>
    /// Every Add method calls this again, so each registration binds its own copy of the section.
    /// </summary>
    private static DistributedCacheConfiguration GetDistributedCacheConfiguration(this IConfiguration configuration)
    {
        var distributedCacheSection = configuration.GetSection("DistributedCache");
        var distributedCacheConfiguration = new DistributedCacheConfiguration();
        distributedCacheSection.Bind(distributedCacheConfiguration);

        // Read separately and written over whatever Bind set; a missing key defaults to 30 * 60 =
        // 1800 seconds, which is 30 minutes.
        var timeToLiveInSeconds = distributedCacheSection.GetValue("AbsoluteExpirationRelativeToNowInSeconds", 30 * 60);
        distributedCacheConfiguration.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(timeToLiveInSeconds);

        return distributedCacheConfiguration;
    }
}
