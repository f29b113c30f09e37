using System.Collections.Generic;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;

namespace TelnoVik.Talk.Broadcasting.Tasks;

/// <summary>
/// Read side for finding stuck or leftover tasks.
/// </summary>
public interface IBroadcastingTasksObserverRepository<TBroadcastingTask> where TBroadcastingTask : BaseTask
{
    /// <summary>
    /// Получить заморженные задачи в состояниях передаваемых в <paramref name="lastActivities"/> <br/>
    /// Если средняя скорость выполнения задачи - 30 минут, <br/>
    /// <paramref name="lastActivities"/> следует передвать примерно в диапазоне 1 - 3 час. <br/>
    /// </summary>
    /// <param name="lastActivities">Ключ - прошедшее время, значение - состояние трансляции</param>
    /// <param name="tryCount">Количество попыток перезапуска трансляции. Значение задается чтобы не отправлять запись на повторный перезапуск.</param>
    public Task<IReadOnlyCollection<TBroadcastingTask>> GetFrozenTasks(IEnumerable<KeyValuePair<TimeSpan, BroadcastingTaskState>> lastActivities, int? tryCount = null, CancellationToken token = default);

    /// <summary>
    /// TTask narrows the result to one subtype of the repository's task type.
    /// </summary>
    public Task<IReadOnlyCollection<TTask>> GetByIds<TTask>(IEnumerable<string> ids, CancellationToken token = default)
        where TTask : TBroadcastingTask;
    
    /// <summary>
    /// limit caps how many tasks one call returns.
    /// </summary>
    public Task<IReadOnlyCollection<TBroadcastingTask>> GetCanceledTasksWithoutArtifacts(TimeSpan canceledTimeout, int limit, CancellationToken token = default);
}
