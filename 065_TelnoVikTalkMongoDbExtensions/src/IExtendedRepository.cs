using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data;

using MongoDB.Driver;

namespace TelnoVik.Talk.MongoDb.Extensions;

/// <summary>
/// Repository contract over string-keyed entities with read preference, bulk, array and aggregate
/// operations on top of the base repository.
/// </summary>
public interface IExtendedRepository<TEntity> : IRepository<TEntity> where TEntity : class, IHasPrimaryKey<string>
{
    /// <summary>
    /// Получить все объекты данного типа
    /// </summary>
    /// <returns>Все существующие сущности</returns>
    IQueryable<TEntity> GetAll(bool primaryPreferred);

    /// <summary>
    /// Получить сущность по id
    /// </summary>
    /// <param name="id">Id искомой сущности</param>
    /// <returns>Cущность</returns>
    Task<TEntity> GetById(string id);

    /// <summary>
    /// Получить сущности по id
    /// </summary>
    /// <param name="ids">Id искомых сущностей</param>
    /// <returns>Найденные сущности</returns>
    Task<IList<TEntity>> GetByIds(ICollection<string> ids);

    /// <summary>
    /// Добавляет на обновляет сущность
    /// </summary>
    /// <param name="entity">Сущность для обновления или добавления</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    /// <returns>Задача, момента выполнения операции</returns>
    Task AddOrUpdate(TEntity entity, CancellationToken cancellationToken = default);

    /// <summary>
    /// Пробует добавить сущность в коллекцию
    /// <remarks>Возвращает false когда сущность была добавлена ранее</remarks>
    /// </summary>
    /// <param name="entity">Сущность для добавления</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    /// <returns>True, в случае если добавили новую сущность, иначе false</returns>
    Task<bool> TryAdd(TEntity entity, CancellationToken cancellationToken = default);

    /// <summary>
    /// Пробует обновить сущность в коллекции
    /// <remarks>Возвращает false когда сущность не была найдена</remarks>
    /// </summary>
    /// <param name="entity">Сущность для обновления</param>
    /// <param name="cancellationToken">Токен отмены</param>
    /// <returns>True если обновить удалось, иначе false</returns>
    Task<bool> TryUpdateOne(TEntity entity, CancellationToken cancellationToken = default);

    /// <summary>
    /// Переписать сущности списком.  
    /// <remarks>Операция не атомарная: между удалением и добавлением может появиться задержка. Если требуется атомарное обновление, рассмотрите MongoDBRepository.UpdateAll(IList[UpdateOneModel][1] updates, CancellationToken cancellationToken = default(CancellationToken))</remarks>  
    /// [1]: https://docs.mongodb.com/stitch-sdks/javadoc/4.1/index.html?com/mongodb/client/model/UpdateOneModel.html  
    /// </summary>
    /// <param name="entities">Обновляемые сущности</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    Task UpdateAll(IList<TEntity> entities, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновляет множество сущностей в одном запросе
    /// </summary>
    /// <param name="updates">Запросы на обновление в Mongo DB</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    Task UpdateAll(IList<UpdateOneModel<TEntity>> updates, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить набор сущностей. Если сущности не было в БД - она добавится
    /// </summary>
    /// <param name="entities">Обновляемые сущности</param>
    /// <param name="update">Логика обновления одной сущности</param>
    Task UpdateOrAddAll(IList<TEntity> entities, Func<TEntity, UpdateDefinition<TEntity>> update);

    /// <summary>
    /// Обновляет множество сущностей в одном запросе
    /// </summary>
    /// <param name="entitiesWithFilters">Запросы на обновление в Mongo DB</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    Task UpsertAll(IList<(TEntity entity, FilterDefinition<TEntity> filter)> entitiesWithFilters, CancellationToken cancellationToken = default);

    /// <param name="ids">Идентификаторы меняемых сущностей</param>
    /// <param name="field">Обновляемой поле</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    Task<bool> TryUpdateAll<TField>(ICollection<string> ids, Expression<Func<TEntity, TField>> field, Func<TField> valueFactory, CancellationToken cancellationToken = default);

    /// <param name="filter">Condition</param>
    Task<bool> TryUpdateMany(Expression<Func<TEntity, bool>> filter, UpdateDefinition<TEntity> updateDefinition, CancellationToken cancellationToken = default);

    /// <param name="filter">Condition</param>
    Task<bool> TryUpdateMany(FilterDefinition<TEntity> filter, UpdateDefinition<TEntity> updateDefinition, UpdateOptions options = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns whether a document matched; the field expression selects what is compared against
    /// the value.
    /// </summary>
    Task<bool> TryUpdateByFilter<TField>(TEntity entity, Expression<Func<TEntity, TField>> filter, TField value, CancellationToken cancellationToken = default);

    /// <summary>
    /// Each pair sets the field selected by the expression to the paired value on the entity with
    /// this id.
    /// </summary>
    Task UpdateOne<T>(string id, IEnumerable<KeyValuePair<Expression<Func<TEntity, T>>, T>> updateConditions);

    /// <summary>
    /// The update is described through the builder callback rather than a ready UpdateDefinition.
    /// </summary>
    Task UpdateOne(string id, Action<EntityUpdateBuilder<TEntity>> configure);
    
    /// <summary>
    /// Returns true only when the filter matched a document to update.
    /// </summary>
    Task<bool> TryUpdateOne(FilterDefinition<TEntity> filterDefinition, UpdateDefinition<TEntity> updateDefinition, CancellationToken cancellationToken = default);
    
    /// <param name="id">Идентификатор меняемой сущности</param>
    /// <param name="field">Обновляемой поле</param>
    /// <param name="valueFactory">Новое значение поля</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    Task<bool> TryUpdateOne<TField>(string id, Expression<Func<TEntity, TField>> field, Func<TField> valueFactory, CancellationToken cancellationToken = default);

    /// <param name="id">Идентификатор меняемой сущности</param>
    Task<bool> TryUpdateOne(string id, UpdateDefinition<TEntity> updateDefinition, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить поле <paramref name="elementField"/> [c условием <paramref name="elementFilter"/>](https://stackoverflow.com/a/50257655)
    /// в массиве <paramref name="collectionField"/> для сущности по <paramref name="id"/>
    /// </summary>
    /// <param name="id">Идентификатор родительской сущности</param>
    /// <param name="collectionField">Обновляемый массив</param>
    /// <param name="elementFilter">Условие обновления элемента</param>
    /// <param name="elementField">Обновляемое поле</param>
    /// <param name="valueFactory">Новое значение поля</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    Task<bool> UpdateElementsInCollection<TElementType, TField>(
        string id,
        Expression<Func<TEntity, IEnumerable<TElementType>>> collectionField,
        Expression<Func<TElementType, bool>> elementFilter,
        Expression<Func<TEntity, TField>> elementField,
        Func<TField> valueFactory,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить все элементы из <paramref name="field"/> удовлетворяющие <paramref name="removeFilter"/> для сущности по <paramref name="id"/>
    /// </summary>
    /// <param name="id">Идентификатор родительской сущности</param>
    /// <param name="field">Обновляемый массив</param>
    /// <param name="removeFilter">Условие удаления</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    Task<bool> RemoveFromCollection<TField>(string id, Expression<Func<TEntity, IEnumerable<TField>>> field, Expression<Func<TField, bool>> removeFilter, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавить (в конец) массиву <paramref name="field"/> в сущности по <paramref name="id"/> значения <paramref name="addValueFactory"/>
    /// </summary>
    /// <param name="id">Идентификатор родительской сущности</param>
    /// <param name="field">Обновляемый массив</param>
    /// <param name="addValueFactory">Добавляемый значения</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    Task<bool> PushToCollection<TField>(string id, Expression<Func<TEntity, IEnumerable<TField>>> field, Func<IEnumerable<TField>> addValueFactory, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавить (в конец) массиву <paramref name="field"/> в сущности по <paramref name="id"/> неповторяющиеся значения <paramref name="addValueFactory"/>
    /// </summary>
    /// <param name="id">Идентификатор родительской сущности</param>
    /// <param name="field">Обновляемый массив</param>
    /// <param name="addValueFactory">Добавляемый значения</param>
    /// <param name="cancellationToken"> Токен отмены </param>
    Task<bool> AddToSet<TField>(string id, Expression<Func<TEntity, IEnumerable<TField>>> field, Func<IEnumerable<TField>> addValueFactory, CancellationToken cancellationToken = default);

    /// <summary>
    /// Loads all matches into memory, so a broad filter returns a large list.
    /// </summary>
    Task<List<TEntity>> Find(FilterDefinition<TEntity> filter, FindOptions<TEntity> options = null, CancellationToken token = default);

    /// <summary>
    /// Each key-value pair becomes a set of the field to the value on the first document matching
    /// the condition.
    /// </summary>
    Task<TEntity> FindOneAndUpdate<T>(
        Expression<Func<TEntity, bool>> filterCondition,
        IEnumerable<KeyValuePair<Expression<Func<TEntity, T>>, T>> updateConditions,
        FindOneAndUpdateOptions<TEntity> options = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The sort decides which document is updated when the filter matches several.
    /// </summary>
    Task<TEntity> FindOneAndUpdate(
        FilterDefinition<TEntity> filterDefinition,
        UpdateDefinition<TEntity> updateDefinition,
        SortDefinition<TEntity> sortDefinition = null,
        FindOneAndUpdateOptions<TEntity> options = null,
        CancellationToken token = default);

    /// <summary>
    /// Counts documents matching the filter.
    /// </summary>
    Task<long> Count(FilterDefinition<TEntity> filter);

    /// <summary>
    /// Выполнить дополнительные операции в Mongo
    /// </summary>
    IAggregateFluent<TEntity> Aggregate();

    /// <summary>
    /// Замерджить сущности в коллекции по результатам из агрегейта в ту же коллекцию
    /// </summary>
    /// <param name="aggregate">для упрощения подставь me.Aggregate().Match(c => anyCondition)</param>
    Task Merge(IAggregateFluent<TEntity> aggregate);

    /// <summary>
    /// Returns a repository view that reads with the given preference.
    /// </summary>
    public IExtendedRepository<TEntity> WithReadPreference(ReadPreference readPreference);

    /// <summary>
    /// Removes every document in the collection.
    /// </summary>
    Task DeleteAll();
    
    /// <summary>
    /// Returns how many documents were removed.
    /// </summary>
    Task<int> Delete(FilterDefinition<TEntity> filter);
}
