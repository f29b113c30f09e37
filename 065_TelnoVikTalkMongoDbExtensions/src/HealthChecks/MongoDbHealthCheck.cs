/*
 * Pings the context's database as a health probe. A completed ping reports healthy, and a
 * cancelled ping is reported with the registration's failure status. Any other exception is logged
 * and reported with that status, carrying the exception. Derived classes pass in the context and
 * the logger.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data.MongoDb;

using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;

using MongoDB.Bson;
using MongoDB.Driver;

namespace TelnoVik.Talk.MongoDb.Extensions.HealthChecks;

public abstract class MongoDbHealthCheck<TDbContext> : IHealthCheck
    where TDbContext : IMongoContext
{
    protected MongoDbHealthCheck(TDbContext dbContext, ILogger logger)
    {
        _logger    = logger;
        // The ping command is parsed once here and reused by every probe.
        _command   = new BsonDocumentCommand<BsonDocument>(BsonDocument.Parse("{ping:1}"));
        _dbContext = dbContext;
    }

    public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
    {
        try
        {
            await _dbContext.Database.RunCommandAsync(_command, cancellationToken: cancellationToken);
            return HealthCheckResult.Healthy();
        }
        catch (OperationCanceledException)
        {
            // A cancelled probe is reported with the registration's failure status, so a health
            // request that times out or is aborted marks the database as failing.
            return new HealthCheckResult(context.Registration.FailureStatus, "MongoDb ping was cancelled before it answered");
        }
        catch (Exception exception)
        {
            // Reached only for failures other than cancellation, because the cancellation catch
            // above is matched first.
            _logger.LogError(exception, "Проба MongoDb завершилась с ошибкой");
            return new HealthCheckResult(context.Registration.FailureStatus, exception: exception);
        }
    }

    private ILogger _logger;
    private readonly BsonDocumentCommand<BsonDocument> _command;
    private readonly TDbContext _dbContext;
}
