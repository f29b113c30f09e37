/*
 * Builds the Docker create request for a SIP bridge container from StartSipBridgeParams. It uses a
 * 5-CPU host config, a name derived from the task id, the SIP contact as the gateway number and a
 * 5 GB tmpfs at /tmp. The call type then sets the media: audio-only calls get a fixed QVGA screen
 * size, and video calls get the requested resolution.
 */
using System.Collections.Generic;
using System.Net;

using Docker.DotNet.Models;

using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;

namespace TelnoVik.Talk.Broadcasting.Executors.Extensions.ContainerParameters
{
    public static class StartSipBridgeParamsExtensions
    {
        /// <summary>
        /// Gives a CPUQuota of 500000 over a 100000 period in CreateHostConfig.
        /// </summary>
        private const int BroadcastContainerCpuLimit = 5;
        private static readonly string HostName = Dns.GetHostName();

        public static CreateContainerParameters ToCreateContainerParameters(
            this StartSipBridgeParams startParams,
            string taskId,
            string sessionToken,
            string hostId,
            string dockerImage,
            string apiKey, string? extraHosts = null, string? networkName = null)
        {
            var parameters = new CreateContainerParameters
            {
                Image = dockerImage,
                Name = DockerExtension.GetSipBridgeContainerName(taskId),
                Hostname = HostName,
                HostConfig = ExecutorExtensions.CreateHostConfig(limitCpu : true, BroadcastContainerCpuLimit, extraHosts, networkName),
            };

            parameters.Env = new List<string>
            {
                $"RECORDING_URL={startParams.SipBridgeUrl}",
                $"TASK_SESSION_TOKEN={sessionToken}",
                $"TASK_ID={taskId}",
                $"API_KEY={apiKey}",
                $"HOST_ID={hostId}",
                $"MAX_DURATION_IN_MINUTES={startParams.MaxDuration.TotalMinutes}",
                $"SIP_GW=1",
                $"SIP_GW_NUMBER={startParams.SipContact}",
                $"SIGNIN_TOKEN={startParams.SignInToken}"
            };

            parameters.Labels = new Dictionary<string, string>
            {
                {"task.id", taskId},
            };

            // 5368709120 bytes is 5 × 1024³, a 5 GB tmpfs. This assignment replaces any existing
            // Mounts list rather than adding to it.
            parameters.HostConfig.Mounts = new List<Mount> {new Mount {Type = "tmpfs", TmpfsOptions = new TmpfsOptions {SizeBytes = 5368709120}, Target = "/tmp"}};

            // Audio-only calls ignore DisplayResolution and add SIP_ONLY_AUDIO=1. SCREEN_SIZE is
            // added exactly once on either path.
            if (!startParams.IsVideoCall)
            {
                parameters.Env.Add($"SCREEN_SIZE={DisplayResolutions.Qvga}");
                parameters.Env.Add("SIP_ONLY_AUDIO=1");
            }
            else
            {
                parameters.Env.Add("SIP_GW_VIDEO=1");
                parameters.Env.Add($"SCREEN_SIZE={startParams.DisplayResolution}");
            }

            return parameters;
        }
    }
}
