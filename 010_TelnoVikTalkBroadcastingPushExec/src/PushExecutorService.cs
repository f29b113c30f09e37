/*
 * Base for push executors. It picks a broadcasting host and asks the subclass to start a task's
 * container there. If the start fails, it locks that host and tries again on a host chosen from
 * the pool. Subclasses implement RunContainer and call PushExecute from their public entry points,
 * and get back the host whose container actually started.
 */
using Docker.DotNet.Models;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Broadcasting.Executors.Docker;
using TelnoVik.Talk.Broadcasting.Push.Executors.Exceptions;
using TelnoVik.Talk.Broadcasting.Push.HostPool;
using TelnoVik.Talk.Broadcasting.Push.HostPool.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Push.Executors;

public abstract class PushExecutorService<TTask>
    where TTask : BaseTask
{
    protected PushExecutorService(IBroadcastingHostPoolService hostPool, IDockerRuntime dockerRuntime, ILogger<PushExecutorService<TTask>> logger)
    {
        _hostPool = hostPool;
        DockerRuntime = dockerRuntime;
        Logger = logger;
    }

    protected readonly IDockerRuntime                  DockerRuntime;
    private readonly   IBroadcastingHostPoolService    _hostPool;
    protected readonly ILogger<PushExecutorService<TTask>> Logger;
    /// <summary>
    /// A host that fails to start a container is locked for this long before the pool is asked for
    /// another one.
    /// </summary>
    private readonly   TimeSpan _lockHostTime = TimeSpan.FromMinutes(value: 5);
    private const      int RetryRunContainerCount = 5;

    /// <summary>
    /// Retry trace: attempts run with retryCount 0 through 6, and a failure at 6 throws
    /// StartContainerException, so at most seven starts are tried. The video flag and priority tag
    /// carry over to every retry. A retry can also end in HostAllocationException when the pool
    /// returns no host.
    /// </summary>
    protected async Task<BroadcastingHostInfo> PushExecute(TTask task, bool isVideoCall = true, string? priorityTag = null, int retryCount = 0, string? hostId = null, CancellationToken token = default)
    {
        var host = string.IsNullOrEmpty(value: hostId)
            ? await _hostPool.FindHostToRecord(isVideoCall: isVideoCall, priorityTag: priorityTag, isOutbound: true)
            : await _hostPool.GetById(id: hostId);
        if (host is null)
            throw new HostAllocationException();
        try
        {
            Logger.LogInformation(message: "Запуск контейнера {taskId} на {broadcastingHostId}", task.Id, host.Id);
            await RunContainer(task: task, host: host, token: token);
            Logger.LogInformation(message: "Контейнер {taskId} запущен на {broadcastingHostId}", task.Id, host.Id);
        }
        catch (Exception exception) when (exception is not OperationCanceledException || !token.IsCancellationRequested)
        {
            Logger.LogError(exception: exception, message: "Ошибка при запуске контейнера на хосте {broadcastingHostId}", host.Id);
            await _hostPool.LockHost(host: host, lockTime: _lockHostTime);

            // An explicitly requested host is never swapped for another one, so its failure ends
            // the call after the lock.
            if (retryCount > RetryRunContainerCount || !string.IsNullOrEmpty(value: hostId))
                throw new StartContainerException();
            // Retries pass a null hostId so the pool picks the host afresh.
            return await PushExecute(task: task, isVideoCall: isVideoCall, priorityTag: priorityTag, retryCount: retryCount + 1, hostId: null, token: token);
        }

        return host;
    }

    /// <summary>
    /// Receives the already chosen host. Any exception it throws triggers the lock-and-retry path
    /// in PushExecute.
    /// </summary>
    protected abstract Task RunContainer(TTask task, BroadcastingHostInfo host, CancellationToken token);
}
