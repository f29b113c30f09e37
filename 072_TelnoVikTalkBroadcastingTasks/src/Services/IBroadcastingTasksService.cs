using System.Threading;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Broadcasting.Tasks.Services;

/// <summary>
/// Сервис трансляций
/// </summary>
public interface IBroadcastingTasksService
{
    /// <param name="sessionToken">Идентификатор сессии</param>
    /// <param name="hostId">Идентификатор хоста</param>
    /// <param name="token"></param>
    /// <returns>Результат операции</returns>
    Task<bool> Completed(string sessionToken, string hostId, CancellationToken token = default);
    
    /// <param name="sessionToken">Идентификатор сессии</param>
    /// <param name="hostId">Идентификатор хоста</param>
    /// <param name="token"></param>
    /// <returns>Результат операции</returns>
    Task<bool> Created(string sessionToken, string hostId, CancellationToken token = default);

    /// <summary>
    /// Продлить жизнь трансляции
    /// </summary>
    /// <param name="sessionToken">Идентификатор сессии</param>
    /// <param name="hostId">Идентификатор хоста</param>
    /// <param name="token"></param>
    /// <returns>Результат операции</returns>
    Task<bool> Heartbeat(string sessionToken, string hostId, CancellationToken token = default);
    
    /// <param name="sessionToken">Идентификатор сессии</param>
    /// <param name="hostId">Идентификатор хоста</param>
    /// <param name="token"></param>
    /// <returns>Результат операции</returns>
    Task<bool> Started(string sessionToken, string hostId, CancellationToken token = default);
    
    /// <param name="sessionToken">Идентификатор сессии</param>
    /// <param name="hostId">Идентификатор хоста</param>
    /// <param name="token"></param>
    /// <returns>Результат операции</returns>
    Task<bool> Canceled(string sessionToken, string hostId, CancellationToken token = default);

    /// <summary>
    /// Returns whether the flag was set.
    /// </summary>
    Task<bool> MarkArtifactsAsLoaded(string broadcastingTaskId, CancellationToken token = default);
    Task ResetArtifactsLoaded(string broadcastingTaskId, CancellationToken token = default);

    /// <summary>
    /// Reports failed artifact upload for the task.
    /// </summary>
    Task ErrorLoadingArtifacts(string broadcastingTaskId, CancellationToken token = default);

    /// <summary>
    /// Check before an upload starts.
    /// </summary>
    Task<bool> CanLoadArtifacts(string broadcastingTaskId, CancellationToken token = default);
}
