/*
 * Builds the Docker create request for a SIP relay container: the image, a name derived from the
 * task id, the executor's hostname and a 7-CPU host config. Its environment holds fixed SIP
 * gateway flags with video on and the number set to RELAY, plus the display resolution and sign-in
 * token from StartRelayParams. Unlike the recording and SIP bridge builders, it adds no tmpfs, no
 * volume binds and no duration limit.
 */
using System.Collections.Generic;
using System.Net;

using Docker.DotNet.Models;

using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

namespace TelnoVik.Talk.Broadcasting.Executors.Extensions.ContainerParameters
{
    public static class StartRelayParamsExtensions
    {
        /// <summary>
        /// Passed to CreateHostConfig, giving a CPUQuota of 700000 against a 100000 period.
        /// </summary>
        private const int BroadcastContainerCpuLimit = 7;
        private static readonly string HostName = Dns.GetHostName();

        public static CreateContainerParameters ToCreateContainerParameters(
            this StartRelayParams startParams,
            string taskId,
            string sessionToken,
            string hostId,
            string dockerImage,
            string apiKey, string? extraHosts = null, string? networkName = null)
        {
            var parameters = new CreateContainerParameters
            {
                Image = dockerImage,
                Name = DockerExtension.GetRelayContainerName(taskId),
                Hostname = HostName,
                HostConfig = ExecutorExtensions.CreateHostConfig(limitCpu : true, BroadcastContainerCpuLimit, extraHosts, networkName),
                Env = new List<string>
                {
                    $"HOST_ID={hostId}",
                    $"TASK_SESSION_TOKEN={sessionToken}",
                    $"TASK_ID={taskId}",
                    $"API_KEY={apiKey}",
                    $"RECORDING_URL={startParams.RelayUrl}",
                    $"SIP_GW=1",
                    $"SIP_GW_VIDEO=1",
                    $"SCREEN_SIZE={startParams.DisplayResolution}",
                    $"SIP_GW_NUMBER=RELAY",
                    $"SIGNIN_TOKEN={startParams.SignInToken}",
                },
                Labels = new Dictionary<string, string>
                {
                    {"task.id", taskId},
                },
            };

            return parameters;
        }
    }
}
