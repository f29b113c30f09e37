using System.Collections.Generic;
using TelnoVik.Talk.Broadcasting.Tasks;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings;

/// <summary>
/// Recording repository; adds creation and lookups by recording id.
/// </summary>
public interface IRecordingTasksRepository : IBroadcastingTaskRepository<RecordingTask>
{
    /// <summary>
    /// Создает запись как запустить запись
    /// </summary>
    public Task<RecordingTask> CreateRecordingTask(string recordingId, string domainUrl, IReadOnlyCollection<KeyValuePair<string, string>> labels, 
        RecordingOptions options, CancellationToken token = default);

    /// <summary>
    /// Возвращает true, если есть не завершенная трансляция этой записи
    /// </summary>
    /// <param name="recordingId"></param>
    /// <returns></returns>
    Task<bool> IsTaskRunning(string recordingId);

    /// <summary>
    /// Looks up by recording id, not by task id.
    /// </summary>
    Task<bool> IsTaskCancelled(string recordingId);

    /// <summary>
    /// Returns null where no recording id is found for the task.
    /// </summary>
    Task<string?> GetRecordingId(string broadcastingTaskId);
}
