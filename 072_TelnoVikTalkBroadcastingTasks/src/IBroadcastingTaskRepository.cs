using System.Collections.Generic;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;

namespace TelnoVik.Talk.Broadcasting.Tasks;

/// <summary>
/// Storage operations shared by all task kinds; taskId arguments are ObjectId strings, sessionToken
/// ones are tokens issued to a running task.
/// </summary>
public interface IBroadcastingTaskRepository<TBroadcastingTask> where TBroadcastingTask : BaseTask
{
    /// <param name="taskId">Mongo objectId</param>
    public Task<TBroadcastingTask> CancelTask(string taskId, CancellationToken token = default);

    /// <param name="taskId">Mongo objectId</param>
    public Task<TBroadcastingTask> MoveToErrorTask(string taskId, CancellationToken token = default);
    
    /// <param name="sessionToken">Токен записи</param>
    public Task<bool> Heartbeat(string sessionToken, IReadOnlyCollection<KeyValuePair<string, string>> labels, CancellationToken token = default);

    /// <summary>
    /// Устанавливает состояние для записи как запущена.
    /// </summary>
    /// <param name="sessionToken">Токен записи</param>
    public Task<TBroadcastingTask> StartTask(string sessionToken, IReadOnlyCollection<KeyValuePair<string, string>> labels, CancellationToken token = default);

    /// <summary>
    /// Зарезервировать задачу на запуск.
    /// Поставить состояние задачи в Reserved
    /// </summary>
    public Task<TBroadcastingTask> ReserveTask(IReadOnlyCollection<KeyValuePair<string, string>> labels, CancellationToken token = default);

    /// <summary>
    /// Retry is by task id, while start, heartbeat and state updates go by session token.
    /// </summary>
    public Task<TBroadcastingTask> RetryTask(string taskId, CancellationToken token = default);

    /// <summary>
    /// Обновить состояние трансляции
    /// </summary>
    public Task<bool> UpdateTaskState(string sessionToken, BroadcastingTaskState state, IReadOnlyCollection<KeyValuePair<string, string>> labels, CancellationToken token = default);

    /// <summary>
    /// Like CancelTask and RetryTask, addresses the task by ObjectId.
    /// </summary>
    public Task<TBroadcastingTask> MoveToStartTask(string taskId, CancellationToken token = default);

    /// <summary>
    /// Возвращает количество записей со статусом <see cref="BroadcastingTaskState.ToStart"/>
    /// </summary>
    public Task<long> ReadyToStartTasksCount(DateTime? createdTime, CancellationToken token = default);

    /// <summary>
    /// Загружены ли артефакты для трансляции?
    /// </summary>
    public Task<bool> IsArtifactsIsLoaded(string broadcastingTaskId, CancellationToken token = default);
    
    /// <summary>
    /// Установить флаг "артефакты загружены",
    /// проверяя что инициатором не ложится не None значение
    /// </summary>
    /// <param name="broadcastingTaskId"></param>
    /// <param name="token"></param>
    public Task<bool> MarkArtifactsAsLoaded(string broadcastingTaskId, CancellationToken token = default);
    
    /// <summary>
    /// Clears the flag that MarkArtifactsAsLoaded sets.
    /// </summary>
    public Task ResetArtifactsLoaded(string broadcastingTaskId, CancellationToken token = default);

    /// <summary>
    /// Это единственная успешная задача с такими свойствами?
    /// </summary>
    public Task<bool> IsSingleSuccessfulTask(string taskId, CancellationToken token = default);

    /// <summary>
    /// Получить асе задачи из цепочки Retry* задач
    /// </summary>
    public Task<IEnumerable<string>> GetTasksChain(string broadcastingTaskId, CancellationToken token = default);

    /// <summary>
    /// Эта задача перезапущена?
    /// </summary>
    Task<bool> IsRestartTask(string broadcastingTaskId, CancellationToken token = default);

    /// <summary>
    /// Эта задача завершена?
    /// </summary>
    /// <param name="broadcastingTaskId"></param>
    /// <param name="token"></param>
    Task<bool> IsCompletedTask(string broadcastingTaskId, CancellationToken token = default);

    /// <summary>
    /// activeTimeout is the window in which a task still counts as active.
    /// </summary>
    Task<bool> IsActiveTask(string broadcastingTaskId, TimeSpan activeTimeout, CancellationToken token = default);
}
