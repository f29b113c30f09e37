/*
 * Registers MongoDB contexts from the "MongoDb" configuration section. It fails fast with
 * ArgumentNullException when the section is missing or has no common connection string. Otherwise
 * it passes an optional read concern through to AddMongoDbContexts.
 */
using System;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions.Config;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class MongoDbConfigurationExtensions
    {
        public static IServiceCollection AddMongoDbContext(
            this IServiceCollection dependencies,
            IConfiguration configuration,
            ReadConcern? readConcern = null)
        {
            var mongoDbConfiguration = configuration.GetMongoDbConfiguration();
            if (mongoDbConfiguration == null)
                throw new ArgumentNullException(nameof(mongoDbConfiguration));
            if (string.IsNullOrEmpty(mongoDbConfiguration.CommonConnectionString))
                throw new ArgumentNullException(nameof(mongoDbConfiguration.CommonConnectionString));
            return dependencies.AddMongoDbContexts(mongoDbConfiguration, readConcern);
        }

        public static MongoDbConfiguration GetMongoDbConfiguration(this IConfiguration configuration)
        {
            // The binder returns null when the section does not exist, which AddMongoDbContext
            // checks for despite the non-nullable return type.
            return configuration.GetSection("MongoDb").Get<MongoDbConfiguration>();
        }
    }
}
