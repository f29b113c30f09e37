/*
 * Registers the database contexts and their serialization setup, metrics hookup, class maps and
 * startup index creation. AddMongoDbContexts resolves connection-string fallbacks and registers
 * four context types through a private helper. That helper sets camelCase naming and standard Guid
 * storage, and attaches a fresh diagnostic subscriber to each context's cluster. The meter name
 * shared with that subscriber lets AddMongDbInstrumentation export its metrics. Other helpers
 * render filter, update, sort and index definitions as JSON text, create a time-series collection
 * only when missing, and check ObjectId strings.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;
using Backyard.Data.MongoDb.Utilities;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;

using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Conventions;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Driver;

using OpenTelemetry.Metrics;

using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.MongoDb.Extensions.Diagnostics;

namespace TelnoVik.Talk.MongoDb.Extensions.Extensions;

public static class MongoDbExtensions
{
    public static IServiceCollection AddMongoDbContexts(this IServiceCollection registrar, Config.MongoDbConfiguration mongoDbConfiguration, ReadConcern readConcern = null)
    {
        // These writes change the caller's configuration object in place.
        mongoDbConfiguration.HeavyLoadConnectionString = !string.IsNullOrEmpty(mongoDbConfiguration.HeavyLoadConnectionString) ? mongoDbConfiguration.HeavyLoadConnectionString : mongoDbConfiguration.CommonConnectionString;
        mongoDbConfiguration.CoreConnectionString      = !string.IsNullOrEmpty(mongoDbConfiguration.CoreConnectionString) ? mongoDbConfiguration.CoreConnectionString : mongoDbConfiguration.CommonConnectionString;
        // Must follow the heavy-load line, since it falls back to the already-resolved heavy-load
        // string. If only Common is "a", all four contexts get "a"; if HeavyLoad is "b", activity
        // metrics also gets "b".
        mongoDbConfiguration.ActivityMetricsConnectionString = !string.IsNullOrEmpty(mongoDbConfiguration.ActivityMetricsConnectionString) ? mongoDbConfiguration.ActivityMetricsConnectionString : mongoDbConfiguration.HeavyLoadConnectionString;

        registrar.AddMongoDbContext<MongoContext>(mongoDbConfiguration.CommonConnectionString, readConcern);
        registrar.AddMongoDbContext<HeavyLoadMongoContext>(mongoDbConfiguration.HeavyLoadConnectionString, readConcern);
        registrar.AddMongoDbContext<CoreMongoContext>(mongoDbConfiguration.CoreConnectionString, readConcern);
        registrar.AddMongoDbContext<ActivityMetricsMongoContext>(mongoDbConfiguration.ActivityMetricsConnectionString, readConcern);

        return registrar;
    }

    public static MeterProviderBuilder AddMongDbInstrumentation(this MeterProviderBuilder builder)
    {
        return builder.AddMeter(MongoDiagnosticSubscriber.MongoMeterName);
    }

    private static void AddMongoDbContext<TContext>(this IServiceCollection registrar, string connectionString, ReadConcern readConcern = null)
        where TContext : MongoContext
    {
        const string              conventionName = "camelCase";
        var                       conventionPack = new ConventionPack {new CamelCaseElementNameConvention()};
        // The filter accepts every type, so camelCase element names apply to all classes mapped
        // after this call.
        ConventionRegistry.Register(conventionName, conventionPack, _ => true);
        // Guids are written in the standard representation. TryRegister leaves an existing Guid
        // serializer registration in place.
        BsonSerializer.TryRegisterSerializer(new GuidSerializer(GuidRepresentation.Standard));
        registrar.AddMongoDbContext<TContext>(
            connectionString,
            builderConfigure: null,
            options =>
            {
                // Without a ReadConcern argument, the context keeps its default read concern.
                if (readConcern != null)
                    options.ReadConcern = readConcern;
                // Each context's cluster gets its own subscriber, so tags and in-flight tracking
                // are kept per cluster. All of them still report to the same static meter.
                options.ClusterConfigurator = builder => builder.Subscribe(new MongoDiagnosticSubscriber());
            });
    }

    public static IServiceCollection TryRegisterMongoMap<TEntity, TEntityConfig>(this IServiceCollection registrar)
        where TEntityConfig : MongoClassMap<TEntity>, new()
    {
        // Skips registration when a class map for TEntity already exists, so calling this again
        // for the same entity does nothing.
        if (!BsonClassMap.IsClassMapRegistered(typeof(TEntity)))
        {
            registrar.RegisterMongoMap<TEntity, TEntityConfig>();
        }

        return registrar;
    }

    /// <summary>
    /// A unique index on the keys of the entity's collection in TContext's database, created when the host starts;
    /// with a partial filter it holds only the documents that match it.
    /// </summary>
    public static IServiceCollection AddUniqueIndex<TEntity, TContext>(this IServiceCollection registrar, IndexKeysDefinition<TEntity> keys, FilterDefinition<TEntity> partialFilter = null)
        where TContext : MongoContext
    {
        var index = new CreateIndexModel<TEntity>(keys, new CreateIndexOptions<TEntity> { Unique = true, PartialFilterExpression = partialFilter });
        // Each call adds a separate hosted service. The context is resolved from the provider when
        // that service is built.
        return registrar.AddSingleton<IHostedService>(sp => new MongoIndexCreator<TEntity>(sp.GetRequiredService<TContext>(), index));
    }

    [Obsolete("Используйте TryRegisterMongoMap")]
    public static IMongoDbContextBuilder TryAddEntity<TEntity, TEntityConfiguration>(this IMongoDbContextBuilder builder, IServiceCollection dependencies)
        where TEntity : class, IHasPrimaryKey<string>
        where TEntityConfiguration : MongoClassMap<TEntity>, new()
    {
        // When the map already exists, only a repository bound to MongoContext is added.
        // TryAddSingleton keeps any repository for TEntity that is already registered.
        if (!BsonClassMap.IsClassMapRegistered(typeof(TEntity)))
        {
            builder.AddEntity<TEntity, TEntityConfiguration>();
        }
        else
        {
            dependencies.TryAddSingleton<IRepository<TEntity>, MongoRepository<TEntity, MongoContext>>();
        }

        // Under the functional-test runner, the entity is also mapped to MongoContext.
        if (EnvironmentSettings.IsFunctionalTestsRunner())
            EntityDbContextMapping.Register(typeof(TEntity), typeof(MongoContext));


        return builder;
    }

    /// <summary>
    /// <para>Текст выглядит так:</para>
    /// <para>{ "updatedIds" : "a9d4d23b2aab4928856fabe50045d142" }</para>
    /// </summary>
    /// <param name="filter"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static string ToQueryText<T>(this FilterDefinition<T> filter)
    {
        // Rendering uses the global registry and T's serializer, so member names follow the
        // registered class maps and conventions, such as camelCase.
        var serializerRegistry = BsonSerializer.SerializerRegistry;
        var serializer         = serializerRegistry.GetSerializer<T>();
        var renderArgs         = new RenderArgs<T>(serializer, serializerRegistry);
        return filter.Render(renderArgs).ToJson();
    }

    public static string ToQueryText<T>(this UpdateDefinition<T> update)
    {
        var serializerRegistry = BsonSerializer.SerializerRegistry;
        var serializer         = serializerRegistry.GetSerializer<T>();
        var renderArgs         = new RenderArgs<T>(serializer, serializerRegistry);
        return update.Render(renderArgs).ToJson();
    }

    public static string ToQueryText<T>(this SortDefinition<T> filter)
    {
        var serializerRegistry = BsonSerializer.SerializerRegistry;
        var serializer         = serializerRegistry.GetSerializer<T>();
        var renderArgs         = new RenderArgs<T>(serializer, serializerRegistry);
        return filter.Render(renderArgs).ToJson();
    }

    public static string ToQueryText<T>(this IndexKeysDefinition<T> indexKeys)
    {
        var serializerRegistry = BsonSerializer.SerializerRegistry;
        var serializer         = serializerRegistry.GetSerializer<T>();
        var renderArgs         = new RenderArgs<T>(serializer, serializerRegistry);
        return indexKeys.Render(renderArgs).ToJson();
    }


    public static async Task CreateTimeSeriesCollection<T>(this MongoContext context, string timestampField, string metaField, TimeSeriesGranularity granularity, TimeSpan? ttl = default, CancellationToken cancellationToken = default)
    {
        // The collection is created only if no collection with this name exists. An existing
        // collection is left as is, even if its time-series options differ.
        var collectionName = Backyard.Data.MongoDb.Utilities.MongoUtils.GetCollectionName<T>();
        var collections    = await (await context.Database.ListCollectionNamesAsync(cancellationToken: cancellationToken)).ToListAsync(cancellationToken);
        if (!collections.Contains(collectionName))
        {
            await context.Database.CreateCollectionAsync(collectionName, options: new CreateCollectionOptions
            {
                TimeSeriesOptions = new TimeSeriesOptions(timestampField.FirstCharToLower(), metaField: metaField.FirstCharToLower(), granularity: granularity),
                ExpireAfter       = ttl
            }, cancellationToken: cancellationToken);
        }
    }

    public static bool IsCorrectIdentifier(this string identifier)
    {
        // True only when the string parses as an ObjectId.
        return ObjectId.TryParse(identifier, out var _);
    }
}
