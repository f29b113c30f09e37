// Stand-in for Backyard.Data.MongoDb.IMongoDbContextBuilder (not served by any registry): what a module adds
// to the default MongoContext: an entity with its class map, and a repository of it.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Backyard.Data.MongoDb;

public interface IMongoDbContextBuilder
{
    IMongoDbContextBuilder AddEntity<TEntity, TEntityConfiguration>()
        where TEntity : class, IHasPrimaryKey<string>
        where TEntityConfiguration : MongoClassMap<TEntity>, new();
}

internal class MongoDbContextBuilder<TContext> : IMongoDbContextBuilder
    where TContext : MongoContext
{
    public MongoDbContextBuilder(IServiceCollection services)
    {
        _services = services;
    }

    public IMongoDbContextBuilder AddEntity<TEntity, TEntityConfiguration>()
        where TEntity : class, IHasPrimaryKey<string>
        where TEntityConfiguration : MongoClassMap<TEntity>, new()
    {
        _services.RegisterMongoMap<TEntity, TEntityConfiguration>();
        _services.TryAddSingleton<IRepository<TEntity>, MongoRepository<TEntity, TContext>>();
        return this;
    }

    private readonly IServiceCollection _services;
}
