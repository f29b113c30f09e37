/*
 * Binds the generic MongoDB health check to CoreMongoContext, passing the injected context and
 * logger.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.MongoDb.Extensions.HealthChecks;

public class CoreMongoDbHealthCheck(CoreMongoContext dbContext, ILogger<CoreMongoDbHealthCheck> logger)
    : MongoDbHealthCheck<CoreMongoContext>(dbContext, logger);
