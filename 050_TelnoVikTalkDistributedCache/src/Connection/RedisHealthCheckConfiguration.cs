/*
 * Adds an extension that registers RedisHealthCheck as "redis_ping", tagged redis and live, and
 * reporting Degraded on failure.
 */
using JetBrains.Annotations;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace TelnoVik.Talk.DistributedCache.Connection;

public static class RedisHealthCheckConfiguration
{
    /// <summary>
    /// This array is shared by every registration, and its tags let health endpoints filter for
    /// this check.
    /// </summary>
    private static readonly string[] Tags = ["redis", "live"];

    public static IHealthChecksBuilder AddRedisCheck([NotNull] this IHealthChecksBuilder builder)
    {
        builder.AddCheck<RedisHealthCheck>("redis_ping", HealthStatus.Degraded, Tags);

        return builder;
    }
}
