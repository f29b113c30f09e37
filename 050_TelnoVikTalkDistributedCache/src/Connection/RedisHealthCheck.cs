/*
 * Reports Redis health by getting a connection through the factory and pinging the database.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.DistributedCache.Connection;

public class RedisHealthCheck : IHealthCheck
{
    private readonly IRedisConnectionFactory _connectionFactory;
    private readonly ILogger<RedisHealthCheck> _logger;

    public RedisHealthCheck(IRedisConnectionFactory connectionFactory, ILogger<RedisHealthCheck> logger)
    {
        _connectionFactory = connectionFactory;
        _logger = logger;
    }

    public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
    {
        try
        {
            var connection = await _connectionFactory.EnsureConnection();
            await connection.GetDatabase().PingAsync();

            return HealthCheckResult.Healthy();
        }
        catch (Exception ex)
        {
            // Any failure, including a failed connect, is logged and reported with the
            // registration's FailureStatus, which AddRedisCheck sets to Degraded rather than
            // Unhealthy. The exception is attached to the result.
            _logger.LogError(ex, "Проба Redis завершилась с ошибкой");

            return new HealthCheckResult(context.Registration.FailureStatus, exception: ex);
        }
    }
}
