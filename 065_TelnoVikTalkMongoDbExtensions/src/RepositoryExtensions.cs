/*
 * Implements read-modify-write upserts over IRepository using caller-supplied getter, updater and
 * creator delegates. An existing entity is updated directly. A missing one is created and
 * inserted, and if the insert fails the code falls into a compare-and-swap retry loop that
 * re-reads and re-applies the updater.
 */
using Backyard.Data;

namespace TelnoVik.Talk.MongoDb.Extensions;

public static class RepositoryExtensions
{
    public static async Task<TEntity> UpdateOrAdd<TEntity>(this IRepository<TEntity> repository,
                                                           Func<IRepository<TEntity>, Task<TEntity?>> getter,
                                                           Func<TEntity, TEntity> updater,
                                                           Func<TEntity> creator,
                                                           CancellationToken cancellationToken = default)
        where TEntity : class, IHasPrimaryKey<string>
    {
        var entity = await getter(repository);
        // When the getter returns null, creator builds the entity and AddOrUpdate handles the
        // insert race. Otherwise updater runs on the loaded entity, and UpdateAsync is awaited
        // with no retry.
        if (entity == null)
        {
            entity = creator();
            return await AddOrUpdate(repository, entity, getter, updater, cancellationToken);
        }

        entity = updater(entity);
        await repository.UpdateAsync(entity, cancellationToken);
        return entity;
    }

    private static async Task<TEntity> AddOrUpdate<TEntity>(IRepository<TEntity> repository,
                                                            TEntity entity,
                                                            Func<IRepository<TEntity>, Task<TEntity?>> getter,
                                                            Func<TEntity, TEntity> updater,
                                                            CancellationToken cancellationToken)
        where TEntity : class, IHasPrimaryKey<string>
    {
        if (entity is null)
        {
            throw new ArgumentNullException(nameof(entity));
        }

        // The id is captured from the created entity before the loop, so later exception messages
        // name the id the insert attempted.
        var id = entity.Id;

        if (await repository.TryAddAsync(entity, cancellationToken))
        {
            return entity;
        }

        // Each pass re-reads a fresh copy and applies updater to it, so updater must tolerate
        // repeated calls. With a retry count of 3, there are at most three rounds of get, update
        // and TryUpdate before ConcurrencyUpdateBackyardException is thrown. A null read inside
        // the loop throws BackyardException immediately.
        for (var i = 0; i < DefaultConstants.CommonCasRetriesCount; i++)
        {
            entity = await getter(repository) ?? throw new BackyardException($"Unexpected null Entity {typeof(TEntity).Name} by id = {id}");

            entity = updater(entity);

            if (await repository.TryUpdateAsync(entity, cancellationToken))
            {
                return entity;
            }
        }

        throw new ConcurrencyUpdateBackyardException<TEntity>(id);
    }
}
