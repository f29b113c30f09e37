/*
 * Binds the generic MongoDB health check to the common MongoContext, passing it the injected
 * context and logger.
 */
using Backyard.Data.MongoDb;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.MongoDb.Extensions.HealthChecks;

public class CommonMongoDbHealthCheck(MongoContext dbContext, ILogger<CommonMongoDbHealthCheck> logger)
    : MongoDbHealthCheck<MongoContext>(dbContext, logger);
