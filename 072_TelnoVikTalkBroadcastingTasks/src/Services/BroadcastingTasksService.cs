/*
 * Drives a broadcasting task's lifecycle as reported by executor hosts. Each state callback
 * records the new state through the repository under a host.id label. It sends an increment metric
 * tagged with the host only when the repository reports that the change took effect. Started also
 * measures the delay since the task was created, sends it as a metric and removes the task from
 * the host's send history. Artifact calls pass straight to the repository, except that a loading
 * error hands the task to the booster and CanLoadArtifacts combines three repository checks.
 */
using System.Web;

using Microsoft.Extensions.Logging;

using MongoDB.Driver;

using TelnoVik.Talk.Broadcasting.HostPool;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;
using TelnoVik.Talk.Rooms.Utils;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Broadcasting.Tasks.Services;

public class BroadcastingTasksService<TBroadcastingTask> : IBroadcastingTasksService
    where TBroadcastingTask : Domain.BaseTask
{
    public BroadcastingTasksService(
        IBroadcastingTaskRepository<TBroadcastingTask> repository,
        IBroadcastingTaskBooster booster,
        ITelemetryMetricsService metricsService,
        ISendBroadcastingTaskHistory taskHistory,
        IBroadcastingHostPoolService poolService,
        ILogger<BroadcastingTasksService<TBroadcastingTask>> logger)
    {
        Repository = repository;
        _booster = booster;
        MetricsService = metricsService;
        _taskHistory = taskHistory;
        _poolService = poolService;
        Logger = logger;
    }

    public async Task<bool> Completed(string sessionToken, string hostId, CancellationToken token = default)
    {
        // The host id goes in as a label. The returned flag is false when the repository made no
        // change, and then no metric is sent.
        var completed = await Repository.UpdateTaskState(
            sessionToken,
            BroadcastingTaskState.Completed,
            [new("host.id", hostId)],
            token);
        if (completed)
        {
            MetricsService.Send(TelemetryMetric.Create("Broadcasting", "Completions", 1L, TelemetryMetricType.Increment, new[] { new TelemetryTag("HostId", hostId, false) }));
        }

        return completed;
    }

    public async Task<bool> Canceled(string sessionToken, string hostId, CancellationToken token = default)
    {
        var completed = await Repository.UpdateTaskState(
            sessionToken,
            BroadcastingTaskState.Canceled,
            [new("host.id", hostId)],
            token);
        if (completed)
        {
            // Counted as Cancelations.ByExecutor, separately from Completions, and only after a
            // successful update.
            MetricsService.Send(TelemetryMetric.Create("Broadcasting", "Cancelations.ByExecutor", 1L, TelemetryMetricType.Increment, new[] { new TelemetryTag("HostId", hostId, false) }));
        }

        return completed;
    }

    public Task<bool> MarkArtifactsAsLoaded(string broadcastingTaskId, CancellationToken token = default)
        => Repository.MarkArtifactsAsLoaded(broadcastingTaskId, token);

    public Task ResetArtifactsLoaded(string broadcastingTaskId, CancellationToken token = default)
        => Repository.ResetArtifactsLoaded(broadcastingTaskId, token);

    /// <summary>
    /// Does not touch the repository; the task is handed to the booster instead.
    /// </summary>
    public async Task ErrorLoadingArtifacts(string broadcastingTaskId, CancellationToken token = default)
        => await _booster.BoostTask(broadcastingTaskId, true, false);

    /// <summary>
    /// Checks run in order and stop at the first hit. A completed task or a restart task may always
    /// load artifacts. Otherwise loading is allowed only if the repository does not report the task
    /// as active within the three-minute _canLoadArtifactsTimeout.
    /// </summary>
    public async Task<bool> CanLoadArtifacts(string broadcastingTaskId, CancellationToken token = default)
    {
        if (await Repository.IsCompletedTask(broadcastingTaskId, token))
        {
            return true;
        }

        if (await Repository.IsRestartTask(broadcastingTaskId, token))
        {
            return true;
        }

        return !await Repository.IsActiveTask(broadcastingTaskId, _canLoadArtifactsTimeout, token);
    }

    public async Task<bool> Created(string sessionToken, string hostId, CancellationToken token = default)
    {
        var created = await Repository.UpdateTaskState(
            sessionToken,
            BroadcastingTaskState.Created,
            [
                new("host.id", hostId),
            ],
            token);
        if (created)
        {
            MetricsService.Send(TelemetryMetric.Create("Broadcasting", "Creations", 1L, TelemetryMetricType.Increment, new[] { new TelemetryTag("HostId", hostId, false) }));
        }

        return created;
    }

    /// <summary>
    /// Only refreshes the task through the repository with the host label; no metric is sent.
    /// </summary>
    public Task<bool> Heartbeat(string sessionToken, string hostId, CancellationToken token = default)
    {
        return Repository.Heartbeat(
            sessionToken,
            [new("host.id", hostId)],
            token);
    }

    public async Task<bool> Started(string sessionToken, string hostId, CancellationToken token = default)
    {
        var task = await Repository.StartTask(
            sessionToken,
            [new("host.id", hostId)],
            token);

        // A null task from StartTask still returns true, but sends no metrics, removes no history
        // and writes no log.
        if (task == null)
            return true;

        var tags = new[]
        {
            new TelemetryTag("HostId", hostId, false),
            new TelemetryTag("TaskType", task.GetTaskTypeTag().ToString(), true),
        };
        MetricsService.Send(TelemetryMetric.Create("Broadcasting", "Starts", 1L, TelemetryMetricType.Increment, tags));

        // Пока достаточно время запуска не в бакетах
        var startTime = (long)(DateTime.UtcNow - task.CreatedAt).TotalMilliseconds;
        MetricsService.Send(TelemetryMetric.Create("Broadcasting", "StartTime", startTime, TelemetryMetricType.Number, tags));

        // The host is looked up only for its name, which keys the history entry; a null HostName
        // becomes an empty string.
        var host = await _poolService.GetById(hostId);
        await _taskHistory.RemoveBroadcastingTask(host.HostName ?? string.Empty, task.Id);

        Logger.LogInformation("Время запуска таски {broadcastingTaskId} - {broadcastingStartTime}", task.Id, startTime);

        return true;
    }

    protected static UriBuilder CreateUriBuilder(string domainAddress, ConferenceRoom room)
    {
        var domainUrl = GetDomainUrl(domainAddress);
        var uriBuilder = new UriBuilder
        {
            Host = domainUrl.Host,
            Path = room.ToString(),
            Scheme = Uri.UriSchemeHttps,
        };
        if (!domainUrl.IsDefaultPort)
        {
            uriBuilder.Port = domainUrl.Port;
        }

        return uriBuilder;
    }

    private static Uri GetDomainUrl(string domainAddress)
    {
        if (!domainAddress.Contains(Uri.SchemeDelimiter))
        {
            domainAddress = Uri.UriSchemeHttps + Uri.SchemeDelimiter + domainAddress;
        }

        return new Uri(domainAddress);
    }

    protected readonly IBroadcastingTaskRepository<TBroadcastingTask> Repository;

    protected readonly ILogger<BroadcastingTasksService<TBroadcastingTask>> Logger;
    protected readonly ITelemetryMetricsService MetricsService;

    private readonly IBroadcastingTaskBooster _booster;
    /// <summary>
    /// Window passed to IsActiveTask by CanLoadArtifacts.
    /// </summary>
    private readonly TimeSpan _canLoadArtifactsTimeout = TimeSpan.FromMinutes(3);
    private readonly ISendBroadcastingTaskHistory _taskHistory;
    private readonly IBroadcastingHostPoolService _poolService;
}
