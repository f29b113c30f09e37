/*
 * Batches "touch" updates for entities: callers add ids at any time, and a background loop,
 * started by the constructor, periodically swaps out the collected id set and writes the current
 * UTC time into the update field of all matching documents with one update-many call. The loop
 * stops only when Dispose sets the flag.
 */
using System.Collections.Concurrent;
using System.Linq.Expressions;
using Backyard.Data;
using Microsoft.Extensions.Logging;
using MongoDB.Driver;

namespace TelnoVik.Talk.MongoDb.Extensions;

public class EntityBulkUpdater<TEntity> : IDisposable where TEntity : class, IHasPrimaryKey<string>
{
    public EntityBulkUpdater(IExtendedRepository<TEntity> repository, ILogger logger, Expression<Func<TEntity, string>>? entityIdFieldDefinition = null,
                             Expression<Func<TEntity, DateTime?>>? entityUpdateFieldDefinition = null, TimeSpan? guaranteedTimeToUpdate = null)
    {
        _repository = repository;
        _logger = logger;
        // Without an explicit id field, documents are matched on the entity's Id.
        _entityIdFieldDefinition = entityIdFieldDefinition ?? (x => x.Id);
        _entityUpdateFieldDefinition = entityUpdateFieldDefinition;
        // Default interval is 20 seconds, i.e. 20000 ms.
        _updateIntervalInMillis = (int)(guaranteedTimeToUpdate ?? TimeSpan.FromSeconds(20)).TotalMilliseconds;

        // The task handle is not kept; the loop runs until Dispose.
        Task.Factory.StartNew(UpdateTask, TaskCreationOptions.LongRunning);
    }

    public void Dispose() => _isDisposed = true;

    /// <summary>
    /// Ids are dictionary keys, so adding the same id twice keeps one entry; the byte value is
    /// unused.
    /// </summary>
    public void AddEntityIdToUpdate(string clientId) => _entityIdsForUpdate.TryAdd(clientId, 1);

    public void RemoveEntityIdToUpdate(string clientId) => _entityIdsForUpdate.TryRemove(clientId, out _);

    private async Task UpdateTask()
    {
        while (!_isDisposed)
        {
            var startTime = DateTime.UtcNow;

            try
            {
                // Swapping in a fresh dictionary lets ids added from now on go to the next batch
                // while this batch is written.
                var entityIdsForUpdate = _entityIdsForUpdate;
                _entityIdsForUpdate = new ConcurrentDictionary<string, byte>();
                if (entityIdsForUpdate.Any())
                {
                    var entityIdsForUpdateWithLessOrEqualsTime = entityIdsForUpdate.Keys.ToArray();
                    {
                        var filter = SetupFilter(Builders<TEntity>.Filter, entityIdsForUpdateWithLessOrEqualsTime);
                        var updateOption = SetupUpdate(Builders<TEntity>.Update);
                        await _repository.TryUpdateMany(filter, updateOption);
                    }
                }
            }
            catch (Exception ex)
            {
                // After an error the loop goes on, but the swapped-out ids are not put back, so
                // they wait until added again.
                _logger.LogError(ex, "Ошибка в {Name} при обновлении данных", GetType().Name);
            }

            // Waits for what is left of the interval: with 20000 ms and an iteration of 3500 ms
            // the delay is 16500 ms; if the iteration ran past the interval, the next one starts
            // at once.
            var delayTime = _updateIntervalInMillis - (int)(DateTime.UtcNow - startTime).TotalMilliseconds;
            if (delayTime > 0)
                await Task.Delay(delayTime);
        }
    }

    protected virtual FilterDefinition<TEntity> SetupFilter(FilterDefinitionBuilder<TEntity> builder, string[] idsForUpdate) => Builders<TEntity>.Filter.In(_entityIdFieldDefinition, idsForUpdate);

    /// <summary>
    /// Stamps each document in the batch with the time the update is built; subclasses may override
    /// to write other fields.
    /// </summary>
    protected virtual UpdateDefinition<TEntity> SetupUpdate(UpdateDefinitionBuilder<TEntity> builder) => builder.Set(_entityUpdateFieldDefinition, DateTime.UtcNow);

    private readonly IExtendedRepository<TEntity> _repository;
    private readonly ILogger _logger;
    private readonly Expression<Func<TEntity, string>> _entityIdFieldDefinition;
    private readonly Expression<Func<TEntity, DateTime?>> _entityUpdateFieldDefinition;
    private readonly int _updateIntervalInMillis;
    private volatile bool _isDisposed;

    private ConcurrentDictionary<string, byte> _entityIdsForUpdate = new ConcurrentDictionary<string, byte>();
}
