/*
 * Binds the generic MongoDB health check to HeavyLoadMongoContext, passing the injected context
 * and logger.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.MongoDb.Extensions.HealthChecks;

public class HeavyLoadMongoDbHealthCheck(HeavyLoadMongoContext dbContext, ILogger<HeavyLoadMongoDbHealthCheck> logger)
    : MongoDbHealthCheck<HeavyLoadMongoContext>(dbContext, logger);
