/*
 * Starts SIP bridge containers on broadcasting hosts. RunSipBridge creates a task from options,
 * and RetrySipBridge reloads an existing one. Both hand the task to the base PushExecute with the
 * call's video flag and the "sip" priority tag. For each attempt, RunContainer fetches start
 * parameters from the task service, turns them into a Docker container definition, and runs it on
 * the chosen host's Docker endpoint.
 */
using Docker.DotNet.Models;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Broadcasting.Executors.Configuration;
using TelnoVik.Talk.Broadcasting.Executors.Docker;
using TelnoVik.Talk.Broadcasting.Executors.Extensions;
using TelnoVik.Talk.Broadcasting.Push.HostPool;
using TelnoVik.Talk.Broadcasting.Push.HostPool.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Exceptions;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;
using TelnoVik.Talk.Common.Log;

namespace TelnoVik.Talk.Broadcasting.Push.Executors.Sip.Bridges;

public class SipBridgesPushExecutor : PushExecutorService<SipBridgeTask>, ISipBridgesPushExecutor
{
    public SipBridgesPushExecutor(
        IBroadcastingHostPoolService hostPool,
        IDockerRuntime dockerRuntime,
        ILogger<PushExecutorService<SipBridgeTask>> logger,
        ExecutorConfiguration executorConfiguration,
        ISipBridgeTasksService sipBridgeTasks,
        ISipBridgeTasksRepository repository,
        ILogger<SipBridgesPushExecutor> logger1)
        : base(hostPool: hostPool, dockerRuntime: dockerRuntime, logger: logger)
    {
        _executorConfiguration = executorConfiguration;
        _sipBridgeTasks = sipBridgeTasks;
        _repository = repository;
        _logger = logger1;
    }

    /// <summary>
    /// The repository returns null for an unknown id, which becomes TaskNotFoundException before
    /// any host is touched. The log scope adds taskId to every log entry written during host
    /// selection and container start.
    /// </summary>
    public async Task RetrySipBridge(string taskId, CancellationToken token = default)
    {
        var task = await _repository.RetryTask(id: taskId, token: token)
                   ?? throw new TaskNotFoundException();

        using var logContext = LogContextScope.Create(
            ("taskId", task.Id));

        await PushExecute(task: task, isVideoCall: task.Options.IsVideoCall, priorityTag: "sip", token: token);
    }

    /// <summary>
    /// New tasks are created with an empty tag list. The repository method is named
    /// CreateSipGatewayTask but is called here for bridge tasks.
    /// </summary>
    public async Task RunSipBridge(SipBridgeOptions options, CancellationToken token = default)
    {
        var task = await _repository.CreateSipGatewayTask(tags: new List<KeyValuePair<string, string>>(), options: options, token: token);

        using var logContext = LogContextScope.Create(
            ("taskId", task.Id));

        await PushExecute(task: task, isVideoCall: options.IsVideoCall, priorityTag: "sip", token: token);
    }

    /// <summary>
    /// Builds a recorder-image container labelled with the task id. Configuration comes only from
    /// environment variables. MAX_DURATION_IN_MINUTES uses TotalMinutes, so a 1h30m limit becomes
    /// 90.
    /// </summary>
    private CreateContainerParameters CreateContainerParameters(string taskId, string sessionToken, string hostId, StartSipBridgeParams startParams)
    {
        var parameters = new CreateContainerParameters
        {
            Image      = _executorConfiguration.DockerRecorderImage,
            Name       = DockerExtension.GetSipBridgeContainerName(),
            HostConfig = ExecutorExtensions.CreateHostConfig(isFfmpegContainer: false, cpuLimit: SipBridgeContainerCpuLimit),
            Env = new List<string>
            {
                $"RECORDING_URL={startParams.SipBridgeUrl}",
                $"TASK_SESSION_TOKEN={sessionToken}",
                $"API_KEY={_executorConfiguration.ApiKey}",
                $"HOST_ID={hostId}",
                $"MAX_DURATION_IN_MINUTES={startParams.MaxDuration.TotalMinutes}",
                $"SIP_GW=1",
                $"SIP_GW_NUMBER={startParams.SipContact}"
            },
            Labels = new Dictionary<string, string>
            {
                ["task.id"] = taskId
            }
        };

        // Assigning Mounts replaces any mounts CreateHostConfig may have set. The container gets
        // an in-memory /tmp instead of disk-backed scratch space.
        parameters.HostConfig.Mounts = new List<Mount>
        {
            new()
            {
                Type = "tmpfs",
                TmpfsOptions = new TmpfsOptions
                {
                    SizeBytes = 5368709120 //5Gb
                },
                Target           = "/tmp"
            }
        };

        // Audio-only calls get the QVGA screen size and SIP_ONLY_AUDIO. Video calls get
        // SIP_GW_VIDEO and the resolution carried in the start parameters.
        if (!startParams.IsVideoCall)
        {
            parameters.Env.Add($"SCREEN_SIZE={DisplayResolutions.Qvga}");
            parameters.Env.Add($"SIP_ONLY_AUDIO=1");
        }
        else
        {
            parameters.Env.Add($"SIP_GW_VIDEO=1");
            parameters.Env.Add($"SCREEN_SIZE={startParams.DisplayResolution}");
        }

        return parameters;
    }

    /// <summary>
    /// Start parameters are requested again on every attempt, including retries on other hosts. The
    /// null-forgiving operator assumes the task already carries a session token at this point.
    /// </summary>
    protected override async Task RunContainer(SipBridgeTask task, BroadcastingHostInfo host, CancellationToken token)
    {
        var startParams = await _sipBridgeTasks.CreateStartSipBridgeParams(task: task, token: token);
        var parameters  = CreateContainerParameters(taskId: task.Id, sessionToken: task.SessionToken!, hostId: host.Id, startParams: startParams);
        _logger.LogDebug(message: "Запуск контейнера с параметрами {displayResolution} FPS: {fps}", startParams.DisplayResolution, startParams.Fps);
        await DockerRuntime.RunContainer(dockerHostAdress: host.DockerHostAddress, containerParameter: parameters, token: token);
    }

    /// <summary>
    /// CPU limit passed to CreateHostConfig for bridge containers.
    /// </summary>
    private const      int                       SipBridgeContainerCpuLimit = 5;
    private readonly ExecutorConfiguration      _executorConfiguration;
    /// <summary>
    /// Separate from the base Logger, which is typed for the generic base class.
    /// </summary>
    private readonly ILogger<SipBridgesPushExecutor> _logger;
    private readonly ISipBridgeTasksService     _sipBridgeTasks;
    private readonly ISipBridgeTasksRepository  _repository;
}
