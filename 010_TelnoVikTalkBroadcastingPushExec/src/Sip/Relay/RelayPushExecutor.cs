/*
 * Starts relay containers. RunRelay creates a task from options, and RetryRelay reloads an
 * existing one. Both call the base PushExecute with its defaults: video host selection and no
 * priority tag. RunContainer gets the relay URL and display resolution from the task service for
 * each attempt. It then starts a recorder-image container whose gateway mode is always video and
 * whose number is the fixed value "RELAY".
 */
using Docker.DotNet.Models;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Broadcasting.Executors.Configuration;
using TelnoVik.Talk.Broadcasting.Executors.Docker;
using TelnoVik.Talk.Broadcasting.Executors.Extensions;
using TelnoVik.Talk.Broadcasting.Push.HostPool;
using TelnoVik.Talk.Broadcasting.Push.HostPool.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Exceptions;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;
using TelnoVik.Talk.Common.Log;

namespace TelnoVik.Talk.Broadcasting.Push.Executors.Sip.Relay;

public class RelayPushExecutor : PushExecutorService<RelayTask>, IRelayPushExecutor
{
    public RelayPushExecutor(
        IBroadcastingHostPoolService hostPool,
        IDockerRuntime dockerRuntime,
        ILogger<PushExecutorService<RelayTask>> logger,
        ExecutorConfiguration executorConfiguration,
        IRelayTasksService relayTasks,
        IRelayTasksRepository repository)
        : base(hostPool: hostPool, dockerRuntime: dockerRuntime, logger: logger)
    {
        _executorConfiguration = executorConfiguration;
        _relayTasks = relayTasks;
        _repository = repository;
    }

    /// <summary>
    /// An unknown task id throws TaskNotFoundException before a host is chosen. The log scope tags
    /// every later log entry with the task id.
    /// </summary>
    public async Task RetryRelay(string taskId, CancellationToken token = default)
    {
        var relayTask = await _repository.RetryTask(id: taskId, token: token)
                        ?? throw new TaskNotFoundException();

        using var logContext = LogContextScope.Create(
            ("taskId", relayTask.Id));

        await PushExecute(task: relayTask, token: token);
    }

    public async Task RunRelay(RelayOptions options, CancellationToken token = default)
    {
        // New relay tasks are stored with an empty tag list.
        var relayTask = await _repository.CreateRelayTask(tags: new List<KeyValuePair<string, string>>(), options: options, token: token);

        using var logContext = LogContextScope.Create(
            ("taskId", relayTask.Id));

        await PushExecute(task: relayTask, token: token);
    }

    /// <summary>
    /// Unlike the bridge and gateway containers, this one gets no duration limit and no audio-only
    /// branch. The environment is fixed apart from host, token, key, relay URL and screen size. The
    /// task.id label ties the container to its task.
    /// </summary>
    private CreateContainerParameters CreateContainerParameters(string taskId, string sessionToken, string hostId, StartRelayParams startParams)
    {
        return new CreateContainerParameters
        {
            Image  = _executorConfiguration.DockerRecorderImage,
            Name   = DockerExtension.GetRelayContainerName(),
            HostConfig = ExecutorExtensions.CreateHostConfig(isFfmpegContainer: false,
                                                             cpuLimit: BroadcastContainerCpuLimit),
            Env = new List<string>
            {
                $"HOST_ID={hostId}",
                $"TASK_SESSION_TOKEN={sessionToken}",
                $"API_KEY={_executorConfiguration.ApiKey}",
                $"RECORDING_URL={startParams.RelayUrl}",
                "SIP_GW=1",
                "SIP_GW_VIDEO=1",
                $"SCREEN_SIZE={startParams.DisplayResolution}",
                "SIP_GW_NUMBER=RELAY"
            },
            Labels = new Dictionary<string, string>
            {
                ["task.id"] = taskId
            }
        };
    }

    /// <summary>
    /// Start parameters are fetched again for every attempt. The null-forgiving operator assumes
    /// the task already has a session token.
    /// </summary>
    protected override async Task RunContainer(RelayTask task, BroadcastingHostInfo host, CancellationToken token)
    {
        var startParams = await _relayTasks.CreateStartSipRelayParams(task: task, token: token);
        var parameters  = CreateContainerParameters(taskId: task.Id, sessionToken: task.SessionToken!, hostId: host.Id, startParams: startParams);
        await DockerRuntime.RunContainer(dockerHostAdress: host.DockerHostAddress, containerParameter: parameters, token: token);
    }

    /// <summary>
    /// CPU limit passed to CreateHostConfig for relay containers.
    /// </summary>
    private const           int                       BroadcastContainerCpuLimit = 7;
    private readonly        ExecutorConfiguration    _executorConfiguration;
    private readonly        IRelayTasksService       _relayTasks;
    private readonly        IRelayTasksRepository    _repository;
}
