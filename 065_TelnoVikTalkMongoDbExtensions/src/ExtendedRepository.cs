/*
 * A MongoDB repository over MongoContext that adds conditional replaces, bulk writes, upserts,
 * field-level updates, array push, pull and add-to-set, aggregation and counting on top of the
 * base repository's Entities collection. Most methods build a filter with the driver's Builders,
 * usually matching on Id, and report success from MatchedCount or ModifiedCount.
 * WithReadPreference returns a new repository over a private configuration that copies the
 * connection URL and wraps the existing settings configurator, leaving this instance's settings
 * unchanged. In functional test runs the constructor records which context type each entity maps
 * to.
 */
using System.Linq.Expressions;

using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using MongoDB.Bson;
using MongoDB.Driver;

using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.MongoDb.Extensions;

/// <summary>
/// TEntity must expose a string key, and every Id-based filter below compares the stored Id against
/// it.
/// </summary>
public class ExtendedRepository<TEntity> : MongoRepository<TEntity, MongoContext>, IExtendedRepository<TEntity>
    where TEntity : class, IHasPrimaryKey<string>
{
    /// <summary>
    /// Both dependencies are kept so WithReadPreference can build a new repository from the same
    /// client factory and connection URL.
    /// </summary>
    private readonly IMongoClientFactory                        _clientFactory;
    private readonly IMongoDbContextConfiguration<MongoContext> _configuration;

    public ExtendedRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
        : base(new MongoContext(clientFactory, configuration))
    {
        _clientFactory = clientFactory;
        _configuration = configuration;

        // Registration happens only in functional test runs. The private
        // MongoDbContextConfiguration is not generic, so its GetGenericArguments would be empty
        // and First would throw; that type is skipped. For a configuration typed X<Y>, TEntity is
        // registered against Y.
        if (EnvironmentSettings.IsFunctionalTestsRunner())
        {
            var genericType = configuration.GetType();

            if (genericType == typeof(MongoDbContextConfiguration))
                return;

            EntityDbContextMapping.Register(typeof(TEntity), genericType.GetGenericArguments().First());
        }
    }

    /// <summary>
    /// The replace happens only when the stored Id matches and the field chosen by filter still
    /// equals value. For example, with filter x =&gt; x.Version and value 3, it replaces only while
    /// the stored Version is 3. The result is true only if the stored document actually changed, so
    /// an identical replacement returns false.
    /// </summary>
    public async Task<bool> TryUpdateByFilter<TField>(TEntity entity, Expression<Func<TEntity, TField>> filter, TField value, CancellationToken cancellationToken = default)
    {
        // Checked first because the filter reads entity.Id.
        ArgumentNullException.ThrowIfNull(entity, nameof(entity));

        var combinedFilter = Builders<TEntity>.Filter.And(Builders<TEntity>.Filter.Eq(x => x.Id, entity.Id), Builders<TEntity>.Filter.Eq(filter, value));
        var result         = await Entities.ReplaceOneAsync(combinedFilter, entity, cancellationToken: cancellationToken);
        return result.ModifiedCount > 0;
    }

    public IExtendedRepository<TEntity> WithReadPreference(ReadPreference readPreference)
    {
        // A fresh configuration is built instead of changing _configuration, so this repository
        // keeps its own read preference.
        var configuration = new MongoDbContextConfiguration
            {
                MongoConnectionUrl = _configuration.MongoConnectionUrl,
                MongoClientSettingsConfigurator = settings =>
                                                  {
                                                      // This runs the original configurator first. If that
                                                      // configurator is null, it is skipped.
                                                      _configuration.MongoClientSettingsConfigurator?.Invoke(settings);
                                                      // Set after the original configurator so the
                                                      // requested preference overrides any preference that
                                                      // configurator set.
                                                      settings.ReadPreference = readPreference;
                                                  }
            };
        // Each call creates a new repository and MongoContext. The constructor's test registration
        // is skipped here because this configuration has the private type.
        return new ExtendedRepository<TEntity>(_clientFactory, configuration);
    }

    public async Task DeleteAll()
    {
        // The empty filter matches every document, so the whole collection is emptied.
        await Entities.DeleteManyAsync(FilterDefinition<TEntity>.Empty);
    }

    public IQueryable<TEntity> GetAll(bool primaryPreferred)
    {
        // False uses this repository's own query. True queries through a new PrimaryPreferred
        // repository, and the cast selects its parameterless GetAll.
        return !primaryPreferred
                   ? base.GetAll()
                   : ((IRepository<TEntity>)WithReadPreference(ReadPreference.PrimaryPreferred)).GetAll();
    }

    public async Task<TEntity> GetById(string id)
    {
        // Returns null when no document has this id.
        return await GetAll().FirstOrDefaultAsync(x => x.Id == id);
    }

    public async Task<TEntity> FindOneAndUpdate<T>(Expression<Func<TEntity, bool>> filterCondition, IEnumerable<KeyValuePair<Expression<Func<TEntity, T>>, T>> updateConditions, FindOneAndUpdateOptions<TEntity> options = null, CancellationToken cancellationToken = default)
    {
        var update  = Builders<TEntity>.Update;
        // Each pair becomes one $set, and all of them are combined into a single update document.
        var updates = updateConditions.Select(expression => update.Set(expression.Key, expression.Value)).ToList();
        // With null options the driver default applies: the document as it was before the update,
        // or null if nothing matched.
        return await Entities.FindOneAndUpdateAsync(filterCondition, update.Combine(updates), options, cancellationToken);
    }


    public async Task<TEntity> FindOneAndUpdate(FilterDefinition<TEntity> filterDefinition, UpdateDefinition<TEntity> updateDefinition, SortDefinition<TEntity> sortDefinition = null, FindOneAndUpdateOptions<TEntity> options = null, CancellationToken token = default)
    {
        // Unlike the overload above, this one defaults to returning the document after the update.
        options ??= new FindOneAndUpdateOptions<TEntity>
            {
                ReturnDocument = ReturnDocument.After
            };
        // The sort is written onto the options object, including one the caller passed in, and
        // replaces any Sort it already had.
        if (sortDefinition != null)
            options.Sort = sortDefinition;
        return await Entities.FindOneAndUpdateAsync(filterDefinition, updateDefinition, options, token);
    }

    public async Task<IList<TEntity>> GetByIds(ICollection<string> ids)
    {
        // The Contains call becomes an $in query. Ids with no document are simply absent, and the
        // results come back in server order, not in the order of ids.
        return await GetAll().Where(x => ids.Contains(x.Id)).ToListAsync();
    }

    public async Task UpdateOrAddAll(IList<TEntity> entities, Func<TEntity, UpdateDefinition<TEntity>> update)
    {
        // An empty list returns at once because a bulk write needs at least one operation.
        if (entities.Count == 0)
            return;

        var bulkOps = new List<WriteModel<TEntity>>();

        foreach (var entity in entities)
        {
            // Entities with an Id get the update built by the callback. There is no upsert, so an
            // Id not in the collection changes nothing. Entities without an Id are inserted as
            // they are.
            if (!string.IsNullOrEmpty(entity.Id))
            {
                bulkOps.Add(new UpdateOneModel<TEntity>(
                                                        Builders<TEntity>.Filter.Eq(x => x.Id, entity.Id),
                                                        update(entity))
                );
            }
            else
            {
                bulkOps.Add(new InsertOneModel<TEntity>(entity));
            }
        }

        // Execute all operations in a single batch
        await Entities.BulkWriteAsync(bulkOps, new BulkWriteOptions {IsOrdered = false});
    }

    public async Task UpsertAll(IList<(TEntity entity, FilterDefinition<TEntity> filter)> entitiesWithFilters, CancellationToken cancellationToken = default)
    {
        if (entitiesWithFilters.Count == 0)
            return;

        // Each entity replaces the one document its own filter matches, or is inserted when
        // nothing matches. If a filter matches several documents, only one is replaced.
        var bulkOps = entitiesWithFilters.Select(entityKey => new ReplaceOneModel<TEntity>(entityKey.filter, entityKey.entity) {IsUpsert = true}).ToList();

        // Unordered, so the server may apply operations in any order and keeps going after a
        // failed operation.
        await Entities.BulkWriteAsync(bulkOps, new BulkWriteOptions {IsOrdered = false}, cancellationToken);
    }

    public async Task UpdateAll(IList<TEntity> entities, CancellationToken cancellationToken = default)
    {
        if (entities.Count == 0)
            return;

        // Replaces by Id without upsert, so entities whose Id is not stored are skipped silently.
        var bulkOps = entities.Select(x => new ReplaceOneModel<TEntity>(Builders<TEntity>.Filter.Eq(item => item.Id, x.Id), x)).ToList();

        await Entities.BulkWriteAsync(bulkOps, new BulkWriteOptions {IsOrdered = false}, cancellationToken);
    }

    public async Task UpdateAll(IList<UpdateOneModel<TEntity>> updates, CancellationToken cancellationToken = default)
    {
        if (updates.Count == 0)
            return;

        // Caller-built update models are sent as they are, in one unordered batch.
        await Entities.BulkWriteAsync(updates, new BulkWriteOptions {IsOrdered = false}, cancellationToken);
    }

    public async Task<bool> TryAdd(TEntity entity, CancellationToken cancellationToken = default)
    {
        try
        {
            await AddAsync(entity, cancellationToken);
            return true;
        }
        catch (MongoWriteException exception)
        {
            // A duplicate key, such as an Id already stored, gives false. Any other write error is
            // rethrown.
            if (exception.WriteError.Category == ServerErrorCategory.DuplicateKey)
                return false;

            throw;
        }
    }

    public async Task<bool> TryUpdateOne(TEntity entity, CancellationToken cancellationToken = default)
    {
        try
        {
            var result = await Entities.ReplaceOneAsync(Builders<TEntity>.Filter.Eq(x => x.Id, entity.Id), entity, cancellationToken: cancellationToken);
            // Uses MatchedCount, so an identical replacement still returns true. A duplicate key
            // on another unique index returns false.
            return result.MatchedCount > 0;
        }
        catch (MongoWriteException exception)
        {
            if (exception.WriteError.Category == ServerErrorCategory.DuplicateKey)
                return false;
            throw;
        }
    }

    public async Task AddOrUpdate(TEntity entity, CancellationToken cancellationToken = default)
    {
        // Throws ArgumentException rather than ArgumentNullException, with the parameter name as
        // its message.
        if (entity == null)
            throw new ArgumentException(nameof(entity));
        if (string.IsNullOrEmpty(entity.Id))
            throw new ArgumentException(nameof(entity.Id));

        try
        {
            // Tries an insert first and falls back to UpdateAsync on a duplicate key. That takes
            // two round trips when the document already exists.
            await AddAsync(entity, cancellationToken);
        }
        catch (MongoWriteException exception)
        {
            if (exception.WriteError.Category == ServerErrorCategory.DuplicateKey)
            {
                await UpdateAsync(entity, cancellationToken);
            }
            else
            {
                throw;
            }
        }
    }

    public async Task<bool> TryUpdateAll<TField>(ICollection<string> ids, Expression<Func<TEntity, TField>> field, Func<TField> valueFactory, CancellationToken cancellationToken = default)
    {
        // Duplicates are removed so the expected count is not inflated. For example, {"a","a","b"}
        // becomes two ids, and true then requires both documents to be modified.
        ids = ids.Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();

        // The factory runs once, so every matched document gets the same value.
        var value = valueFactory();
        var filter = Builders<TEntity>
                     .Filter
                     .In(x => x.Id, ids);
        var update       = Builders<TEntity>.Update.Set(field, value);
        var updateResult = await Entities.UpdateManyAsync(filter, update, cancellationToken: cancellationToken);
        // False when the modified count is unavailable, when an id is missing, or when a document
        // already held the value.
        return updateResult.IsModifiedCountAvailable && updateResult.ModifiedCount == ids.Count;
    }

    public async Task<bool> TryUpdateMany(Expression<Func<TEntity, bool>> filter, UpdateDefinition<TEntity> update, CancellationToken cancellationToken = default)
    {
        var filterDefinition = Builders<TEntity>.Filter.Where(filter);
        var updateResult     = await Entities.UpdateManyAsync(filterDefinition, update, cancellationToken: cancellationToken);
        // True only if at least one document changed. Matches that needed no change do not count.
        return updateResult.ModifiedCount > 0;
    }

    public async Task<bool> TryUpdateMany(FilterDefinition<TEntity> filter, UpdateDefinition<TEntity> update, UpdateOptions options = null, CancellationToken cancellationToken = default)
    {
        var updateResult     = await Entities.UpdateManyAsync(filter, update, options, cancellationToken: cancellationToken);
        return updateResult.ModifiedCount > 0;
    }

    public async Task<bool> TryUpdateOne(string id, UpdateDefinition<TEntity> updateDefinition, CancellationToken cancellationToken = default)
    {
        // Wraps the id in an equality filter and defers to the filter overload.
        return await TryUpdateOne(Builders<TEntity>.Filter.Eq(x => x.Id, id), updateDefinition, cancellationToken);
    }

    public async Task<bool> TryUpdateOne(FilterDefinition<TEntity> filterDefinition, UpdateDefinition<TEntity> updateDefinition, CancellationToken cancellationToken = default)
    {
        var updateResult = await Entities.UpdateOneAsync(filterDefinition, updateDefinition, cancellationToken: cancellationToken);
        // Uses MatchedCount, so a match that changes no field still returns true.
        return updateResult.MatchedCount > 0;
    }

    public async Task<List<TEntity>> Find(FilterDefinition<TEntity> bsonDocument, FindOptions<TEntity> options = null, CancellationToken token = default)
    {
        // Drains the whole cursor into memory.
        return await (await Entities.FindAsync(bsonDocument, options, token)).ToListAsync(token);
    }

    public async Task<long> Count(FilterDefinition<TEntity> bsonDocument)
    {
        // Counts on the server with the filter. There is no cancellation token.
        return await Entities.CountDocumentsAsync(bsonDocument);
    }

    public IAggregateFluent<TEntity> Aggregate()
    {
        // Starts a pipeline on this collection, and the caller appends its stages.
        return Entities.Aggregate();
    }

    public async Task Merge(IAggregateFluent<TEntity> aggregate)
    {
        // Writes the pipeline output into this collection using the driver's default merge
        // options.
        await aggregate.MergeAsync(Entities);
    }

    public async Task<bool> TryUpdateOne<TField>(string id, Expression<Func<TEntity, TField>> field, Func<TField> valueFactory, CancellationToken cancellationToken = default)
    {
        // The factory runs before the update, even if no document has this id.
        var value  = valueFactory();
        var filter = Builders<TEntity>
                     .Filter
                     .Eq(x => x.Id, id);
        var update = Builders<TEntity>.Update.Set(field, value);
        var result = await Entities.UpdateOneAsync(filter, update, cancellationToken: cancellationToken);
        return result.MatchedCount > 0;
    }

    public async Task<bool> PushToCollection<TField>(string id, Expression<Func<TEntity, IEnumerable<TField>>> field, Func<IEnumerable<TField>> addValueFactory, CancellationToken cancellationToken)
    {
        // A null factory or an empty sequence returns false without a database call.
        if (addValueFactory is null)
            return false;
        var filter   = Builders<TEntity>.Filter.Eq(x => x.Id, id);
        var addValue = addValueFactory().ToArray();
        if (!addValue.Any())
            return false;
        // PushEach appends every value, duplicates included.
        var update = Builders<TEntity>.Update.PushEach(field, addValue);
        var result = await Entities.UpdateOneAsync(filter, update, cancellationToken: cancellationToken);
        // True whenever the document exists.
        return result.MatchedCount > 0;
    }

    public async Task<bool> RemoveFromCollection<TField>(string id, Expression<Func<TEntity, IEnumerable<TField>>> field, Expression<Func<TField, bool>> removeFilter, CancellationToken cancellationToken)
    {
        var filter = Builders<TEntity>.Filter.Eq(x => x.Id, id);
        // Removes every array element matching removeFilter. The result is true when the document
        // exists, even if nothing was removed.
        var update = Builders<TEntity>.Update.PullFilter(field, removeFilter);
        var result = await Entities.UpdateOneAsync(filter, update, cancellationToken: cancellationToken);
        return result.MatchedCount > 0;
    }

    public async Task<bool> UpdateElementsInCollection<TElementType, TField>(
        string id,
        Expression<Func<TEntity, IEnumerable<TElementType>>> collectionField,
        Expression<Func<TElementType, bool>> elementFilter,
        Expression<Func<TEntity, TField>> elementField,
        Func<TField> valueFactory,
        CancellationToken cancellationToken = default)
    {
        var value = valueFactory();
        // The document must have this id and at least one element matching elementFilter. If no
        // element matches, the document is not matched at all and the result is false.
        var filter = Builders<TEntity>.Filter.Eq(x => x.Id, id) &
                     Builders<TEntity>.Filter.ElemMatch(collectionField,
                                                        Builders<TElementType>.Filter.Where(elementFilter));

        // Sets whatever path elementField resolves to on the matched document.
        var update = Builders<TEntity>.Update.Set(elementField, value);

        var result = await Entities.UpdateOneAsync(filter, update, cancellationToken: cancellationToken);
        return result.MatchedCount > 0;
    }

    public async Task UpdateOne<T>(string id, IEnumerable<KeyValuePair<Expression<Func<TEntity, T>>, T>> expressionsDict)
    {
        var filter  = Builders<TEntity>.Filter.Eq(x => x.Id, id);
        var update  = Builders<TEntity>.Update;
        var updates = expressionsDict.Select(expression => update.Set(expression.Key, expression.Value)).ToList();
        // All pairs are applied in one update. Nothing is reported when the id is missing, and no
        // cancellation token is passed.
        await Entities.FindOneAndUpdateAsync(filter, update.Combine(updates));
    }

    public async Task UpdateOne(string id, Action<EntityUpdateBuilder<TEntity>> configure)
    {
        var filter  = Builders<TEntity>.Filter.Eq(x => x.Id, id);
        // The configure callback goes to EntityUpdateBuilder, and its Build result is applied to
        // the document with this id.
        var update  = new EntityUpdateBuilder<TEntity>(configure).Build();
        await Entities.UpdateOneAsync(filter, update);
    }

    /// <summary>
    /// Like PushToCollection, but values already in the array are not added a second time, and true
    /// only when some value was added. A null factory or an empty result returns false.
    /// </summary>
    public async Task<bool> AddToSet<TField>(string id, Expression<Func<TEntity, IEnumerable<TField>>> field, Func<IEnumerable<TField>> addValueFactory, CancellationToken cancellationToken)
    {
        if (addValueFactory is null)
            return false;
        var filter   = Builders<TEntity>.Filter.Eq(x => x.Id, id);
        var addValue = addValueFactory().ToArray();
        if (addValue.Length == 0)
            return false;
        var update       = Builders<TEntity>.Update.AddToSetEach(field, addValue);
        var updateResult = await Entities.UpdateOneAsync(filter, update, cancellationToken: cancellationToken);
        // Also false when no document has this id.
        return updateResult.ModifiedCount > 0;
    }

    public async Task<int> Delete(FilterDefinition<TEntity> filter)
    {
        // Deletes every document matching the filter and returns how many were deleted.
        return (int)(await Entities.DeleteManyAsync(filter)).DeletedCount;
    }

    /// <summary>
    /// Used only by WithReadPreference. Because this type is not generic, the constructor
    /// recognises it and skips test registration.
    /// </summary>
    private class MongoDbContextConfiguration : IMongoDbContextConfiguration<MongoContext>
    {
        public MongoUrl MongoConnectionUrl { get; set; }

        public Action<MongoClientSettings> MongoClientSettingsConfigurator { get; set; }
    }
}
