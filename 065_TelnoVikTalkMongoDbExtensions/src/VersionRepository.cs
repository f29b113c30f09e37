/*
 * Stores versioned entities in MongoDB with optimistic concurrency on top of ExtendedRepository,
 * configured through the common MongoContext. Updates and deletes match both the Id and the
 * Version the caller last read, so a concurrent change makes them miss and report failure instead
 * of overwriting. The update methods bump the in-memory Version before writing so that the stored
 * document carries the new value.
 */
using JetBrains.Annotations;

using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using MongoDB.Driver;

namespace TelnoVik.Talk.MongoDb.Extensions;

public class VersionRepository<TEntity>([NotNull] IMongoClientFactory clientFactory, [NotNull] IMongoDbContextConfiguration<MongoContext> configuration)
    : ExtendedRepository<TEntity>(clientFactory, configuration), IVersionRepository<TEntity>
    where TEntity : class, IHasVersion<string>
{
    /// <summary>
    /// Inserts the entity and returns false only for a duplicate-key write error. Any other
    /// exception propagates to the caller.
    /// </summary>
    public async Task<bool> TryAdd([NotNull] TEntity entity, CancellationToken cancellationToken = default)
    {
        EnsureNotNull(entity);

        try
        {
            await Entities.InsertOneAsync(entity, cancellationToken: cancellationToken);
            return true;
        }
        catch (MongoWriteException ex)
            when (ex.WriteError.Category == ServerErrorCategory.DuplicateKey)
        {
            return false;
        }
    }
#pragma warning disable IDE0003
    public async Task<bool> TryUpdate([NotNull] TEntity entity, CancellationToken cancellationToken = default)
    {
        EnsureNotNull(entity);

        var version = entity.Version;
        var filterId = Builders<TEntity>.Filter.Eq(x => x.Id, entity.Id);
        var filterVersion = Builders<TEntity>.Filter.Eq(x => x.Version, version);
        var filterVersionIsNull = Builders<TEntity>.Filter.Exists(x => x.Version, false);
        // The filter matches the Id plus either the caller's Version or a document with no Version
        // field, so documents written without versioning can still be claimed once.
        var filterForVersion = Builders<TEntity>.Filter.And(filterId, Builders<TEntity>.Filter.Or(filterVersion, filterVersionIsNull));

        // Example: an entity read at version 4 is matched on Version == 4 and replaced with
        // Version 5. If another writer already stored 5, nothing matches and the decrement below
        // restores 4.
        entity.Version = version + 1;

        var updateResult = await Entities.ReplaceOneAsync(filterForVersion, entity, cancellationToken: cancellationToken);
        if (updateResult.ModifiedCount > 0)
        {
            return true;
        }

        entity.Version--;
        return false;
    }

    /// <summary>
    /// Replaces every entity under the same version filter as TryUpdate, incrementing each entity's
    /// Version before writing. When the server reports that all were modified, the same instances
    /// are returned. Otherwise all ids are reloaded through GetByIds, and the passed-in entities
    /// keep their incremented versions.
    /// </summary>
    public async Task<ICollection<TEntity>> TryBulkUpdate([NotNull] ICollection<TEntity> entities, CancellationToken cancellationToken = default)
    {
        var models = new List<WriteModel<TEntity>>();

        foreach (var entity in entities)
        {
            var filterId = Builders<TEntity>.Filter.Eq(x => x.Id, entity.Id);
            var filterVersion = Builders<TEntity>.Filter.Eq(x => x.Version, entity.Version);
            var filterVersionIsNull = Builders<TEntity>.Filter.Exists(x => x.Version, false);
            var filterForVersion = Builders<TEntity>.Filter.And(filterId,
                                                                Builders<TEntity>.Filter.Or(filterVersion, filterVersionIsNull));

            entity.Version++;

            var updateModel = new ReplaceOneModel<TEntity>(filterForVersion, entity);
            models.Add(updateModel);
        }
        var bulkWriteResult = await Entities.BulkWriteAsync(models, cancellationToken: cancellationToken);

        if (bulkWriteResult.IsModifiedCountAvailable && bulkWriteResult.ModifiedCount == entities.Count)
        {
            return entities;
        }
        return await GetByIds(entities.Select(x => x.Id).ToList());
    }

    /// <summary>
    /// Deletes each entity only when both Id and Version match exactly; unlike the update methods,
    /// a missing Version does not match. With three entities and two deletions, the method returns
    /// false, yet those two documents stay deleted.
    /// </summary>
    public async Task<bool> TryRemove([NotNull] ICollection<TEntity> entities, CancellationToken cancellationToken = default)
    {
        var models = new List<WriteModel<TEntity>>();
        foreach (var entity in entities)
        {
            var filterId = Builders<TEntity>.Filter.Eq(x => x.Id, entity.Id);
            var filterVersion = Builders<TEntity>.Filter.Eq(x => x.Version, entity.Version);
            var filterForVersion = Builders<TEntity>.Filter.And(filterId, filterVersion);
            var updateModel = new DeleteOneModel<TEntity>(filterForVersion);
            models.Add(updateModel);
        }

        var bulkWriteResult = await Entities.BulkWriteAsync(models, cancellationToken: cancellationToken);
        return bulkWriteResult.DeletedCount == entities.Count;
    }
    /// <summary>
    /// Throws ArgumentNullException for a null entity before any filter reads its Id or Version.
    /// </summary>
    private void EnsureNotNull(TEntity entity)
    {
        ArgumentNullException.ThrowIfNull(entity);
    }
}
