/*
 * Registers Mongo contexts from the "MongoDb" configuration section: the section is bound, checked
 * for a common connection string, passed on to context registration, and the configuration object
 * is also registered as a singleton.
 */
using System;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Config;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Common.Extensions;

public static class MongoDbConfigurationExtensions
{
    public static IServiceCollection AddMongoDbContext(this IServiceCollection dependencies, IConfiguration configuration, ReadConcern? readConcern = null)
    {
        var mongoDbConfiguration = GetMongoDbConfiguration(configuration);

        // A missing "MongoDb" section binds to null and stops registration here.
        if (mongoDbConfiguration == null)
            throw new ArgumentNullException(nameof(mongoDbConfiguration));
        if (string.IsNullOrEmpty(mongoDbConfiguration.CommonConnectionString))
            throw new ArgumentNullException(nameof(mongoDbConfiguration.CommonConnectionString));

        dependencies.AddMongoDbContexts(mongoDbConfiguration, readConcern);

        // The section is bound again, so the singleton is a separate instance from the one used
        // above.
        return dependencies.AddSingleton(GetMongoDbConfiguration(configuration));
    }

    public static MongoDbConfiguration? GetMongoDbConfiguration(this IConfiguration configuration) => configuration.GetSection("MongoDb").Get<MongoDbConfiguration>();
}
