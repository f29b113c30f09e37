// Stand-in for Backyard.Data.MongoDb's container registrations (not served by any registry).
using Backyard.Data.MongoDb.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;

namespace Backyard.Data.MongoDb;

public static class MongoDbServiceCollectionExtensions
{
    /// <summary>
    /// Registers the context TContext on the database of the connection string (its configuration
    /// IMongoDbContextConfiguration&lt;TContext&gt; and the context itself, one a container), and lets
    /// builderConfigure add entities to it.
    /// </summary>
    public static IServiceCollection AddMongoDbContext<TContext>(this IServiceCollection services,
                                                                 string connectionString,
                                                                 Action<IMongoDbContextBuilder> builderConfigure = null,
                                                                 Action<MongoClientSettings> clientSettingsConfigurator = null)
        where TContext : MongoContext
    {
        if (string.IsNullOrEmpty(connectionString))
            throw new ArgumentNullException(nameof(connectionString));

        services.TryAddSingleton<IMongoClientFactory, MongoClientFactory>();
        services.AddSingleton<IMongoDbContextConfiguration<TContext>>(new MongoDbContextConfiguration<TContext>
            {
                MongoConnectionUrl = new MongoUrl(connectionString),
                MongoClientSettingsConfigurator = clientSettingsConfigurator ?? (_ => { })
            });
        services.AddSingleton<TContext>();
        builderConfigure?.Invoke(new MongoDbContextBuilder<TContext>(services));
        return services;
    }

    /// <summary>Adds entities to the default context (MongoContext).</summary>
    public static IServiceCollection ConfigureMongoDbContext(this IServiceCollection services, Action<IMongoDbContextBuilder> builderConfigure)
    {
        builderConfigure(new MongoDbContextBuilder<MongoContext>(services));
        return services;
    }

    /// <summary>
    /// Registers the entity's class map with the driver (once a process; the driver refuses a second one). The map is
    /// made under the driver's lock and only when none is registered, as a map's constructor may register serializers.
    /// </summary>
    public static IServiceCollection RegisterMongoMap<TEntity, TEntityConfiguration>(this IServiceCollection services)
        where TEntityConfiguration : MongoClassMap<TEntity>, new()
    {
        BsonClassMap.TryRegisterClassMap<TEntity>(() => new TEntityConfiguration());
        return services;
    }
}
