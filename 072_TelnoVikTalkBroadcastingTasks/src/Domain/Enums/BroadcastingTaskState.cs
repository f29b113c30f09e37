namespace TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;

/// <summary>
/// Values are numbered from 1; 0 is not a valid state.
/// </summary>
public enum BroadcastingTaskState
{
    /// <summary>
    /// Ожидаем запуска
    /// </summary>
    ToStart = 1,
    
    /// <summary>
    /// Зарезервирована для запуска телеметристом
    /// </summary>
    Reserved = 2,
    
    /// <summary>
    /// Телеметрист создает трансляцию
    /// </summary>
    Created = 3,
    /// <summary>
    /// Трансляция выполняется
    /// </summary>
    InProgress = 4,
    /// <summary>
    /// Трансляция прервана
    /// </summary>
    Canceled = 5,
    /// <summary>
    /// Трансляция завершена
    /// </summary>
    Completed = 6,
    /// <summary>
    /// Ошибка выполнения трансляции.
    /// Нельзя запустить несколько инстансов одной и той записи в эту комнату.
    /// </summary>
    Error = 7,
}
