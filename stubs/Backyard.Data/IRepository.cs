// Stand-in for Backyard.Data (not served by any registry): the repository of one entity type, written from
// the parts' calls. Backyard.Data.MongoDb.MongoRepository<,> implements it on MongoDB.
using System.Linq.Expressions;

namespace Backyard.Data;

public interface IRepository<TEntity>
    where TEntity : class
{
    /// <summary>All entities as a query the store evaluates.</summary>
    IQueryable<TEntity> GetAll();

    Task AddAsync(TEntity entity, CancellationToken cancellationToken = default);

    Task AddAllAsync(IEnumerable<TEntity> entities, CancellationToken cancellationToken = default);

    /// <summary>False when an entity with the same key (or another unique key) is stored already.</summary>
    Task<bool> TryAddAsync(TEntity entity, CancellationToken cancellationToken = default);

    /// <summary>Replaces the stored entity with the same key; throws when there is none.</summary>
    Task UpdateAsync(TEntity entity, CancellationToken cancellationToken = default);

    /// <summary>False when no entity with the same key is stored.</summary>
    Task<bool> TryUpdateAsync(TEntity entity, CancellationToken cancellationToken = default);

    Task UpdatePropertiesAsync(string id, IEnumerable<KeyValuePair<Expression<Func<TEntity, object>>, object>> properties, CancellationToken cancellationToken = default);

    Task UpdatePropertiesAsync(Expression<Func<TEntity, bool>> filter, IEnumerable<KeyValuePair<Expression<Func<TEntity, object>>, object>> properties, CancellationToken cancellationToken = default);

    Task DeleteAsync(TEntity entity, CancellationToken cancellationToken = default);

    Task DeleteAllAsync(IEnumerable<TEntity> entities, CancellationToken cancellationToken = default);

    Task DeleteAllAsync(Expression<Func<TEntity, bool>> filter, CancellationToken cancellationToken = default);
}
