/*
 * Starts SIP gateway containers. RunSipGateway creates a task from options, and RetrySipGateway
 * reloads an existing one. Both call the base PushExecute, which always asks for a non-video host
 * without a priority tag. For each attempt, RunContainer gets the SIP account and call settings
 * from the task service and starts a recorder-image container on the chosen host. Its environment
 * describes the registration, transport and screen size.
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
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;
using TelnoVik.Talk.Common.Log;

namespace TelnoVik.Talk.Broadcasting.Push.Executors.Sip.Gateways;

public class SipGatewaysPushExecutor : PushExecutorService<SipGatewayTask>, ISipGatewaysPushExecutor
{
    public SipGatewaysPushExecutor(
        IBroadcastingHostPoolService hostPool,
        IDockerRuntime dockerRuntime,
        ILogger<PushExecutorService<SipGatewayTask>> logger,
        ExecutorConfiguration executorConfiguration,
        ISipGatewayTasksService sipGatewayTasks,
        ISipGatewayTasksRepository repository)
        : base(hostPool: hostPool, dockerRuntime: dockerRuntime, logger: logger)
    {
        _executorConfiguration = executorConfiguration;
        _sipGatewayTasks = sipGatewayTasks;
        _repository      = repository;
    }

    /// <summary>
    /// An unknown task id throws TaskNotFoundException before a host is requested. Whether the
    /// container runs video is decided later from the start parameters, not from this isVideoCall
    /// argument.
    /// </summary>
    public async Task RetrySipGateway(string taskId, CancellationToken token = default)
    {
        var task = await _repository.RetryTask(id: taskId, token: token)
                   ?? throw new TaskNotFoundException();

        using var logContext = LogContextScope.Create(
            ("taskId", task.Id));

        await PushExecute(task: task, isVideoCall: false, token: token);
    }

    public async Task RunSipGateway(SipGatewayOptions options, CancellationToken token = default)
    {
        // Tasks start with an empty tag list.
        var task = await _repository.CreateSipGatewayTask(tags: new List<KeyValuePair<string, string>>(), options: options, token: token);

        using var logContext = LogContextScope.Create(
            ("taskId", task.Id));

        await PushExecute(task: task, isVideoCall: false, token: token);
    }

    /// <summary>
    /// SIP_GW_VIDEO mirrors the call's video flag, and SIP_NO_TCP mirrors DisableTcp. SIP_USE_SRTP
    /// is the inverse of DisableSrtp, so DisableSrtp true gives "0".
    /// </summary>
    private CreateContainerParameters CreateContainerParameters(string taskId, string sessionToken, string hostId, StartSipGatewayParams startParams)
    {
        var environments = new List<string>
        {
            $"HOST_ID={hostId}",
            $"RECORDING_URL={startParams.SipGatewayUrl}",
            $"TASK_SESSION_TOKEN={sessionToken}",
            $"API_KEY={_executorConfiguration.ApiKey}",
            $"SIP_GW=1",
            $"SIP_GW_VIDEO={(startParams.IsVideoCall ? "1" : "0")}",
            $"MAX_DURATION_IN_MINUTES={startParams.MaxDuration.TotalMinutes}"
        };

        // All calls get the SIP account and transport settings; audio calls get a QVGA screen,
        // video calls an HD screen size.
        environments.AddRange([
            $"SIP_GW_NUMBER={startParams.SipNumber}",
            $"SIP_GW_SERVER={startParams.SipServerAddress}",
            $"SIP_GW_DOMAIN={startParams.SipDomain}",
            $"SIP_GW_USER={startParams.SipUsername}",
            $"SIP_GW_PASSWORD={startParams.SipPassword}",
            $"SIP_NO_TCP={(startParams.DisableTcp ? "1" : "0")}",
            $"SIP_USE_SRTP={(startParams.DisableSrtp ? "0" : "1")}"
        ]);

        if (!startParams.IsVideoCall)
        {
            environments.AddRange([
                $"SCREEN_SIZE={DisplayResolutions.Qvga}",
                "SIP_ONLY_AUDIO=1"
            ]);
        }
        else
        {
            environments.AddRange([
                $"SCREEN_SIZE={DisplayResolutions.Hd}"
            ]);
        }

        // Only ports 1 to 65534 are passed on. For example, 5060 is added, while 0 or 65535 leaves
        // the variable out and the container falls back to its own default.
        if (startParams.OutgoingPort is > 0 and < 65535)
            environments.Add($"SIP_GW_OUTGOING_PORT={startParams.OutgoingPort}");

        // Unlike the bridge container, this one is created as an ffmpeg container and gets no
        // tmpfs mount.
        var parameters = new CreateContainerParameters
        {
            Image      = _executorConfiguration.DockerRecorderImage,
            Name       = DockerExtension.GetSipGatewayContainerName(),
            HostConfig = ExecutorExtensions.CreateHostConfig(isFfmpegContainer: true, cpuLimit: SipGatewayContainerCpuLimit),
            Labels = new Dictionary<string, string>
            {
                ["task.id"] = taskId
            },
            Env = environments
        };

        // Env holds the same list as environments. Registrar, outbound proxy and auth name are
        // added only when they are non-empty.
        if (!string.IsNullOrEmpty(value: startParams.SipRegistrar))
            parameters.Env.Add($"SIP_GW_REGISTRAR={startParams.SipRegistrar}");

        if (!string.IsNullOrEmpty(value: startParams.OutboundProxy))
            parameters.Env.Add($"SIP_GW_OUTBOUND_PROXY={startParams.OutboundProxy}");

        if (!string.IsNullOrEmpty(value: startParams.AuthName))
            parameters.Env.Add($"SIP_GW_AUTH_NAME={startParams.AuthName}");

        return parameters;
    }

    /// <summary>
    /// Start parameters, including SIP credentials, are fetched anew on each attempt, so a retry on
    /// another host uses current values.
    /// </summary>
    protected override async Task RunContainer(SipGatewayTask task, BroadcastingHostInfo host, CancellationToken token)
    {
        var startParams = await _sipGatewayTasks.CreateStartSipGatewayParams(task: task, token: token);
        var parameter   = CreateContainerParameters(taskId: task.Id, sessionToken: task.SessionToken!, hostId: host.Id, startParams: startParams);
        await DockerRuntime.RunContainer(dockerHostAdress: host.DockerHostAddress, containerParameter: parameter, token: token);
    }

    /// <summary>
    /// CPU limit passed to CreateHostConfig for gateway containers.
    /// </summary>
    private const      int                          SipGatewayContainerCpuLimit = 7;
    private readonly ExecutorConfiguration         _executorConfiguration;
    private readonly ISipGatewayTasksRepository    _repository;
    private readonly ISipGatewayTasksService       _sipGatewayTasks;
}
