// Stand-in for Backyard.Data.MongoDb.MongoRepository<TEntity, TContext> (not served by any registry):
// IRepository<TEntity> on the entity's collection in the context's database, keyed by the entity's Id.
using System.Linq.Expressions;
using MongoDB.Driver;

namespace Backyard.Data.MongoDb;

public class MongoRepository<TEntity, TContext> : IRepository<TEntity>
    where TEntity : class, IHasPrimaryKey<string>
    where TContext : IMongoContext
{
    public MongoRepository(TContext context)
    {
        ArgumentNullException.ThrowIfNull(context);
        Context = context;
        Entities = context.GetCollection<TEntity>();
    }

    protected TContext Context { get; }

    protected IMongoCollection<TEntity> Entities { get; }

    public virtual IQueryable<TEntity> GetAll() => Entities.AsQueryable();

    public virtual Task AddAsync(TEntity entity, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(entity);
        return Entities.InsertOneAsync(entity, cancellationToken: cancellationToken);
    }

    public virtual async Task AddAllAsync(IEnumerable<TEntity> entities, CancellationToken cancellationToken = default)
    {
        var list = entities.ToList();
        // The driver refuses an empty batch.
        if (list.Count > 0)
            await Entities.InsertManyAsync(list, cancellationToken: cancellationToken);
    }

    public virtual async Task<bool> TryAddAsync(TEntity entity, CancellationToken cancellationToken = default)
    {
        try
        {
            await AddAsync(entity, cancellationToken);
            return true;
        }
        catch (MongoWriteException exception) when (exception.WriteError.Category == ServerErrorCategory.DuplicateKey)
        {
            return false;
        }
    }

    public virtual async Task UpdateAsync(TEntity entity, CancellationToken cancellationToken = default)
    {
        if (!await TryUpdateAsync(entity, cancellationToken))
            throw new BackyardException($"Entity {typeof(TEntity).Name} with id = {entity.Id} was not found.");
    }

    public virtual async Task<bool> TryUpdateAsync(TEntity entity, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(entity);
        var result = await Entities.ReplaceOneAsync(ById(entity.Id), entity, cancellationToken: cancellationToken);
        return result.MatchedCount > 0;
    }

    public virtual Task UpdatePropertiesAsync(string id, IEnumerable<KeyValuePair<Expression<Func<TEntity, object>>, object>> properties, CancellationToken cancellationToken = default)
    {
        return Entities.UpdateOneAsync(ById(id), SetAll(properties), cancellationToken: cancellationToken);
    }

    public virtual Task UpdatePropertiesAsync(Expression<Func<TEntity, bool>> filter, IEnumerable<KeyValuePair<Expression<Func<TEntity, object>>, object>> properties, CancellationToken cancellationToken = default)
    {
        return Entities.UpdateManyAsync(filter, SetAll(properties), cancellationToken: cancellationToken);
    }

    public virtual Task DeleteAsync(TEntity entity, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(entity);
        return Entities.DeleteOneAsync(ById(entity.Id), cancellationToken);
    }

    public virtual Task DeleteAllAsync(IEnumerable<TEntity> entities, CancellationToken cancellationToken = default)
    {
        var ids = entities.Select(x => x.Id).ToList();
        return Entities.DeleteManyAsync(Builders<TEntity>.Filter.In(x => x.Id, ids), cancellationToken);
    }

    public virtual Task DeleteAllAsync(Expression<Func<TEntity, bool>> filter, CancellationToken cancellationToken = default)
    {
        return Entities.DeleteManyAsync(filter, cancellationToken);
    }

    private static FilterDefinition<TEntity> ById(string id) => Builders<TEntity>.Filter.Eq(x => x.Id, id);

    private static UpdateDefinition<TEntity> SetAll(IEnumerable<KeyValuePair<Expression<Func<TEntity, object>>, object>> properties)
    {
        var updates = properties.Select(p => Builders<TEntity>.Update.Set(p.Key, p.Value)).ToList();
        if (updates.Count == 0)
            throw new ArgumentException("No properties to update.", nameof(properties));
        return Builders<TEntity>.Update.Combine(updates);
    }
}
