using System.Linq.Expressions;

using MongoDB.Driver;

namespace TelnoVik.Talk.MongoDb.Extensions;

/// <summary>
/// Accumulates field sets through the configure callback and combines them into one update
/// definition.
/// </summary>
public class EntityUpdateBuilder<T>
{
    public EntityUpdateBuilder(Action<EntityUpdateBuilder<T>> configure)
    {
        configure(this);
    }

    /// <summary>
    /// Добавляет обновление указанного поля.
    /// </summary>
    /// <typeparam name="TField">Тип поля.</typeparam>
    /// <param name="field">Выражение для выбора поля.</param>
    /// <param name="value">Новое значение поля.</param>
    /// <returns>Текущий экземпляр для цепочки вызовов.</returns>
    public EntityUpdateBuilder<T> Set<TField>(Expression<Func<T, TField>> field, TField value)
    {
        _updates.Add(_builder.Set(field, value));
        return this;
    }

    /// <summary>
    /// An empty update is rejected here rather than being sent to the server.
    /// </summary>
    internal UpdateDefinition<T> Build()
    {
        if (_updates.Count == 0)
            throw new InvalidOperationException("No updates specified.");

        return _builder.Combine(_updates);
    }

    readonly List<UpdateDefinition<T>> _updates = [];
    readonly UpdateDefinitionBuilder<T> _builder = Builders<T>.Update;
}
