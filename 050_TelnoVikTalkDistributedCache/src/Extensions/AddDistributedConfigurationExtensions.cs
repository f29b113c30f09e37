/*
 * Registers the distributed cache and counter services from the "DistributedCache" configuration
 * section. It sets up the StackExchange.Redis IDistributedCache and binds
 * DistributedCacheConfiguration with a computed default lifetime. It then builds
 * TalkDistributedCache and TalkDistributedCounter, each pairing a Redis-backed implementation with
 * an in-memory one. The host's application name serves as both the Redis instance name (the key
 * prefix) and the client name, so services with the same application name share keys.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.DistributedCache.Cache;
using TelnoVik.Talk.DistributedCache.Configurations;
using TelnoVik.Talk.DistributedCache.Connection;
using TelnoVik.Talk.DistributedCache.Counter;
using StackExchange.Redis;

namespace TelnoVik.Talk.DistributedCache.Extensions;

public static class AddDistributedConfigurationExtensions
{
    public static IServiceCollection AddDistributedConfiguration(this IServiceCollection dependencies,
                                                                 IConfiguration configuration,
                                                                 IHostEnvironment hostEnvironment)
    {
        var distributedLockSection = configuration.GetSection("DistributedCache");

        var connectionString = distributedLockSection.GetValue<string>("ConnectionString");
        // A missing value throws here at registration time. An empty string passes this check and
        // is handled inside the Redis options callback instead.
        ArgumentNullException.ThrowIfNull(connectionString);

        var instanceName = hostEnvironment.ApplicationName;

        dependencies.AddStackExchangeRedisCache(options =>
        {
            // With an empty connection string the Redis options keep their defaults.
            if (string.IsNullOrEmpty(connectionString))
                return;

            options.InstanceName = instanceName;
            options.ConfigurationOptions = ConfigurationOptions.Parse(connectionString);
            options.ConfigurationOptions.ClientName = instanceName;
        });

        dependencies
            .AddOptions<DistributedCacheConfiguration>()
            .Bind(distributedLockSection)
            .Configure(opts =>
            {
                // This action runs after Bind, so it overrides any bound
                // AbsoluteExpirationRelativeToNow. For example, a setting of 600 gives ten
                // minutes, and an absent key gives 1800 seconds, thirty minutes.
                var absoluteExpirationRelativeToNowInSeconds = distributedLockSection.GetValue("AbsoluteExpirationRelativeToNowInSeconds", 1800);
                opts.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(absoluteExpirationRelativeToNowInSeconds);
            });

        // Exposes the options value directly so the cache classes can take
        // DistributedCacheConfiguration without IOptions. It is built once and shared by every
        // consumer.
        dependencies.AddSingleton<DistributedCacheConfiguration>(sp => sp.GetRequiredService<IOptions<DistributedCacheConfiguration>>().Value);

        // The connection factory gets the same connection string and instance name as the Redis
        // cache registration above.
        dependencies.AddSingleton<IRedisConnectionFactory>(sp => new RedisConnectionFactory(connectionString, instanceName, sp.GetRequiredService<ILogger<RedisConnectionFactory>>()));

        dependencies.AddSingleton<ITalkDistributedCounter>(sp => new TalkDistributedCounter(
                                                               sp.GetRequiredService<DistributedCacheConfiguration>(),
                                                               new RedisCounter(sp.GetRequiredService<IRedisConnectionFactory>(), sp.GetRequiredService<ILogger<RedisCounter>>()),
                                                               new InMemoryCounter()
                                                           ));

        // RedisCache is the main cache and InMemoryCache the fallback, and both read the same
        // configuration singleton. GetRequiredService throws when this is first resolved if no
        // IMemoryCache has been registered.
        dependencies.AddSingleton<ITalkDistributedCache>(sp => new TalkDistributedCache(
                                                             sp.GetRequiredService<DistributedCacheConfiguration>(),
                                                             new RedisCache(
                                                                 sp.GetRequiredService<Microsoft.Extensions.Caching.Distributed.IDistributedCache>(),
                                                                 sp.GetRequiredService<DistributedCacheConfiguration>(),
                                                                 sp.GetRequiredService<ILogger<RedisCache>>()
                                                             ),
                                                             new InMemoryCache(
                                                                 sp.GetRequiredService<Microsoft.Extensions.Caching.Memory.IMemoryCache>(),
                                                                 sp.GetRequiredService<DistributedCacheConfiguration>()
                                                             )
                                                         ));

        return dependencies;
    }
}
