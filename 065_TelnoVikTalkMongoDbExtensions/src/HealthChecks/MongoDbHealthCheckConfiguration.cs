/*
 * Registers three ping checks tagged "mongodb" and "live". A failing core database reports
 * Unhealthy, while a failing common or heavy-load database reports only Degraded.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace TelnoVik.Talk.MongoDb.Extensions.HealthChecks;

public static class MongoDbHealthCheckConfiguration
{
    public static IHealthChecksBuilder AddMongoDbCheck(this IHealthChecksBuilder builder)
    {
        builder.AddCheck<CommonMongoDbHealthCheck>("common_mongodb_ping", HealthStatus.Degraded, Tags);
        builder.AddCheck<CoreMongoDbHealthCheck>("core_mongodb_ping", HealthStatus.Unhealthy, Tags);
        builder.AddCheck<HeavyLoadMongoDbHealthCheck>("heavy_load_mongodb_ping", HealthStatus.Degraded, Tags);

        return builder;
    }

    /// <summary>
    /// One shared array supplies the same tags to all three checks.
    /// </summary>
    private static readonly string[] Tags = ["mongodb", "live"];
}
