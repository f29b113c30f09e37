/*
 * Decides what to do with a frozen or restartable broadcasting task, based on its current state
 * and two caller flags. BoostTask can retry the task, move an unstarted task back to start, move a
 * recording task to error, cancel it, or only log. Every action except logging sends an increment
 * metric in the Broadcasting group, tagged with the task id and any "host.id" label. Cancelling
 * also calls MarkArtifactsAsLoaded, and moving to error may publish a RecordingTaskError event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Backyard.Messaging;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;
using TelnoVik.Talk.BroadcastingService.Client;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Broadcasting.Tasks;

public class BroadcastingTaskBooster : IBroadcastingTaskBooster
{
    /// <summary>
    /// Performs every state change: retry, move to start, move to error and cancel.
    /// </summary>
    private readonly IBroadcastingTaskRepository<BaseTask> _repository;
    /// <summary>
    /// Used only to look a task up by id in the string overload of BoostTask.
    /// </summary>
    private readonly IBroadcastingTasksObserverRepository<BaseTask> _observerRepository;
    private readonly IMessageSender _sender;
    private readonly ITelemetryMetricsService _metricsService;
    private readonly IBroadcastingServiceApiClient _broadcastingServiceApiClient;
    private readonly ILogger<BroadcastingTaskBooster> _logger;

    public BroadcastingTaskBooster(IBroadcastingTaskRepository<BaseTask> repository,
                                   IBroadcastingTasksObserverRepository<BaseTask> observerRepository,
                                   IMessageSender sender,
                                   ITelemetryMetricsService metricsService,
                                   IBroadcastingServiceApiClient broadcastingServiceApiClient,
                                   ILogger<BroadcastingTaskBooster> logger)
    {
        _repository = repository;
        _observerRepository = observerRepository;
        _sender = sender;
        _metricsService = metricsService;
        _broadcastingServiceApiClient = broadcastingServiceApiClient;
        _logger = logger;
    }

    /// <summary>
    /// ToStart acts only when frozen, Canceled and Error act only for a frozen RecordingTask that
    /// cannot be restarted, and Completed acts for any frozen RecordingTask. Reserved, Created and
    /// InProgress always act. For example, a frozen ToStart task goes back to start when
    /// canBeRestart is true and is cancelled when it is false.
    /// </summary>
    public async Task BoostTask<TBroadcastingTask>(TBroadcastingTask task, bool isFrozenTask, bool canBeRestart)
        where TBroadcastingTask : BaseTask
    {
        switch (task.State)
        {
        case BroadcastingTaskState.ToStart:
            if (isFrozenTask)
            {
                if (canBeRestart)
                    await RestartNoRunningTask(task);

                else
                    await CancelTask(task);
            }

            else
                _logger.LogInformation("Задача {broadcastingTaskId} находится в состоянии {broadcastingTaskState}. Делать ничего не нужно", task.Id, task.State);

            break;

        // A non-recording task in these states is only logged, whatever the flags.
        case BroadcastingTaskState.Canceled:
        case BroadcastingTaskState.Error:
            if (isFrozenTask && !canBeRestart && task is RecordingTask moveTask)
                await MoveToErrorTask(moveTask);

            else
                _logger.LogInformation("Задача {broadcastingTaskId} находится в состоянии {broadcastingTaskState}. Делать ничего не нужно", task.Id, task.State);

            break;

        case BroadcastingTaskState.Completed:
            if (isFrozenTask && task is RecordingTask recordTask)
                await MoveToErrorTask(recordTask);

            else
                _logger.LogInformation("Задача {broadcastingTaskId} находится в состоянии {broadcastingTaskState}. Делать ничего не нужно", task.Id, task.State);

            break;

        case BroadcastingTaskState.Reserved:
            if (canBeRestart)
                await RestartNoRunningTask(task);

            else
                await CancelTask(task);

            break;

        // A Created task that is not a RecordingTask is cancelled even when canBeRestart is true.
        case BroadcastingTaskState.Created:
            if (canBeRestart && task is RecordingTask)
                await RestartTask(task);

            else
                await CancelTask(task);

            break;

        // Without restart, a RecordingTask is moved to error and any other task is cancelled. The
        // break after RestartTask keeps a restarted task out of those branches.
        case BroadcastingTaskState.InProgress:
            if (canBeRestart)
            {
                await RestartTask(task);
                break;
            }

            if (task is RecordingTask inProgressRecordingTask)
                await MoveToErrorTask(inProgressRecordingTask);

            else
                await CancelTask(task);

            break;

        // Any other state throws ArgumentOutOfRangeException, with the state name as the parameter
        // name.
        default:
            throw new ArgumentOutOfRangeException(task.State.ToString());
        }
    }

    /// <summary>
    /// Looks the task up through the observer repository. An unknown id is a silent no-op, and if
    /// several tasks come back, only the first is boosted.
    /// </summary>
    public async Task BoostTask(string broadcastingTaskId, bool isFrozenTask, bool canBeRestart)
    {
        var tasks = await _observerRepository.GetByIds<BaseTask>(new[] { broadcastingTaskId });
        if (tasks.Count == 0)
            return;

        await BoostTask(tasks.First(), isFrozenTask, canBeRestart);
    }

    /// <summary>
    /// Acts only for a RecordingTask with a non-empty RecordingPublicKey. Exceptions from the API
    /// client are logged and swallowed, so a failure here does not fail CancelTask.
    /// </summary>
    public async Task MarkArtifactsAsLoaded(BaseTask task)
    {
        if (task is not RecordingTask recordingTask || string.IsNullOrEmpty(recordingTask.Options.RecordingPublicKey))
            return;

        try
        {
            await _broadcastingServiceApiClient.MarkArtifactsAsLoaded(task.Id);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Не удалось пометить артефакты задачи {taskId} загруженными", task.Id);
        }
    }

    // Попытка (не факт, что удачная) перезапустить задачу вместе с контейнером
    private async Task RestartTask(BaseTask task)
    {
        // The metric is counted even when the IsRestartTask check returns early. The state here is
        // always Created or InProgress, so SendRestartTaskMetrics does not throw.
        SendRestartTaskMetrics(task);

        _logger.LogInformation("Повторная попытка запуска задачи {broadcastingTaskId}", task.Id);
        if (await _repository.IsRestartTask(task.Id))
            return;

        // A null result means no retry was created; it is only logged as an error, not thrown.
        var newTask = await _repository.RetryTask(task.Id);

        if (newTask != null)
        {
            _logger.LogInformation("Старая задача {broadcastingTaskId} перезапущена новой таской {newBroadcastingTaskId}", task.Id, newTask.Id);
        }
        else
        {
            _logger.LogError("Не удалось перезапустить таску {broadcastingTaskId}", task.Id);
        }
    }

    private async Task RestartNoRunningTask(BaseTask task)
    {
        // Reached only for ToStart and Reserved tasks, both of which map to a retry metric name.
        SendRestartTaskMetrics(task);

        _logger.LogInformation("Перезапуск незапущенной задачи {taskId}", task.Id);
        await _repository.MoveToStartTask(task.Id);
    }

    // Перенос в ошибку если не получилось перезагрузить задачу
    private async Task MoveToErrorTask(RecordingTask task)
    {
        // Tags are TaskId and TaskType, plus HostId when a "host.id" label exists.
        var tags = new List<TelemetryTag>
            {
                new("TaskId", task.Id),
                new("TaskType", task.GetTaskTypeTag().ToString(), true),
            };
        if (task.Labels?.FirstOrDefault(i => i.Key == "host.id") is { } hostIdLabel)
            tags.Add(new TelemetryTag("HostId", hostIdLabel.Value));

        _metricsService.Send(new[] { TelemetryMetric.Create("Broadcasting", "Errors.ProcessTimeout", 1, TelemetryMetricType.Increment, tags.ToArray()) });

        _logger.LogInformation("Перенос в ошибку задачи {taskId}", task.Id);
        // The repository move happens whatever the key is; only the RecordingTaskError event
        // requires a non-empty RecordingPublicKey.
        await _repository.MoveToErrorTask(task.Id);
        if (string.IsNullOrEmpty(task.Options.RecordingPublicKey))
            return;
        await _sender.PublishEventAsync(new RecordingTaskError { TaskId = task.Id, RecordingId = task.RecorderId });
    }

    // Отмена задачи
    private async Task CancelTask(BaseTask task)
    {
        _logger.LogInformation("Отмена задачи {taskId}", task.Id);

        var tags = new List<TelemetryTag>
            {
                new("TaskId", task.Id),
                new("TaskType", task.GetTaskTypeTag().ToString(), true),
            };
        if (task.Labels?.FirstOrDefault(i => i.Key == "host.id") is { } hostIdLabel)
            tags.Add(new TelemetryTag("HostId", hostIdLabel.Value));

        _metricsService.Send(new[] { TelemetryMetric.Create("Broadcasting", "Cancelations.RetriesLimitReached", 1, TelemetryMetricType.Increment, tags.ToArray()) });
        await _repository.CancelTask(task.Id);
        // Runs after the repository cancel and does nothing for non-recording tasks.
        await MarkArtifactsAsLoaded(task);
    }

    private void SendRestartTaskMetrics(BaseTask task)
    {
        // Maps the current state to a metric name, e.g. Reserved to
        // Retries.ContainerCreateTimeout. Other states throw, but callers reach here only from
        // ToStart, Reserved, Created or InProgress.
        var metricName = task.State switch
        {
            BroadcastingTaskState.ToStart => "Retries.ContainerReservedTimeout",
            BroadcastingTaskState.Reserved => "Retries.ContainerCreateTimeout",
            BroadcastingTaskState.Created => "Retries.ContainerStartTimeout",
            BroadcastingTaskState.InProgress => "Retries.ContainerRuntimeError",
            _ => throw new ArgumentOutOfRangeException(task.State.ToString()),
        };

        // Unlike the error and cancel metrics, this one carries no TaskType tag.
        var tags = new List<TelemetryTag>
            {
                new("TaskId", task.Id),
            };
        if (task.Labels?.FirstOrDefault(i => i.Key == "host.id") is { } hostIdLabel)
            tags.Add(new TelemetryTag("HostId", hostIdLabel.Value));

        _metricsService.Send(new[] { TelemetryMetric.Create("Broadcasting", metricName, 1, TelemetryMetricType.Increment, tags.ToArray()) });
    }
}
