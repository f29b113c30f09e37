/*
 * Builds the Docker create request for an outgoing SIP gateway container from
 * StartSipGatewayParams. The environment list is built first: task identity, the SIP account and
 * transport settings, media settings chosen by the call type, and an optional outgoing port. That
 * list then becomes Env of the CreateContainerParameters, and optional registrar, proxy and
 * auth-name entries are appended to the same list. The container gets a 7-CPU limit and a name
 * that starts with Sip_Out_.
 */
using System.Collections.Generic;
using System.Net;

using Docker.DotNet.Models;

using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;

namespace TelnoVik.Talk.Broadcasting.Executors.Extensions.ContainerParameters
{
    public static class StartSipGatewayParamsExtensions
    {
        private const int SipGatewayContainerCpuLimit = 7;
        private static readonly string HostName = Dns.GetHostName();

        public static CreateContainerParameters ToCreateContainerParameters(
            this StartSipGatewayParams startParams,
            string taskId,
            string sessionToken,
            string hostId,
            string dockerImage,
            string apiKey, string? extraHosts = null, string? networkName = null)
        {
            // SIP_GW_VIDEO is 1 or 0 to match IsVideoCall, and MAX_DURATION_IN_MINUTES is a
            // double, so 30 seconds becomes 0.5. The transport flags that follow have opposite
            // polarity: DisableTcp true gives SIP_NO_TCP=1, while DisableSrtp true gives
            // SIP_USE_SRTP=0.
            var envList = new List<string>
            {
                $"HOST_ID={hostId}",
                $"RECORDING_URL={startParams.SipGatewayUrl}",
                $"TASK_SESSION_TOKEN={sessionToken}",
                $"TASK_ID={taskId}",
                $"API_KEY={apiKey}",
                $"SIP_GW=1",
                $"SIP_GW_VIDEO={(startParams.IsVideoCall ? "1" : "0")}",
                $"MAX_DURATION_IN_MINUTES={startParams.MaxDuration.TotalMinutes}",
                $"SIGNIN_TOKEN={startParams.SignInToken}"
            };

            // All calls get the SIP account and transport settings; audio-only calls use QVGA
            // resolution, video calls HD.
            envList.AddRange([
                $"SIP_GW_NUMBER={startParams.SipNumber}",
                $"SIP_GW_SERVER={startParams.SipServerAddress}",
                $"SIP_GW_DOMAIN={startParams.SipDomain}",
                $"SIP_GW_USER={startParams.SipUsername}",
                $"SIP_GW_PASSWORD={startParams.SipPassword}",
                $"SIP_NO_TCP={((startParams.DisableTcp) ? "1" : "0")}",
                $"SIP_USE_SRTP={((startParams.DisableSrtp) ? "0" : "1")}"
            ]);

            if (!startParams.IsVideoCall)
            {
                envList.AddRange([
                    $"SCREEN_SIZE={DisplayResolutions.Qvga}",
                    $"SIP_ONLY_AUDIO=1"
                ]);
            }
            else
            {
                envList.AddRange([
                    $"SCREEN_SIZE={DisplayResolutions.Hd}"
                ]);
            }

            // Only ports 1 to 65534 are passed on. For example, 5060 is added, while 0, negative
            // values and 65535 leave the variable unset.
            if (startParams.OutgoingPort is > 0 and < 65535)
                envList.Add($"SIP_GW_OUTGOING_PORT={startParams.OutgoingPort}");

            // Env is envList itself, so the Add calls below extend the same list.
            var parameters = new CreateContainerParameters
                {
                Image = dockerImage,
                Name = DockerExtension.GetSipGatewayContainerName(taskId),
                Hostname = HostName,
                HostConfig = ExecutorExtensions.CreateHostConfig(limitCpu : true, SipGatewayContainerCpuLimit, extraHosts, networkName),
                Labels = new Dictionary<string, string>
                {
                        {"task.id", taskId},
                },
                Env = envList
            };

            // Registrar, outbound proxy and auth name are each optional and are added only when
            // non-empty.
            if (!string.IsNullOrEmpty(startParams.SipRegistrar))
                parameters.Env.Add($"SIP_GW_REGISTRAR={startParams.SipRegistrar}");

            if (!string.IsNullOrEmpty(startParams.OutboundProxy))
                parameters.Env.Add($"SIP_GW_OUTBOUND_PROXY={startParams.OutboundProxy}");

            if (!string.IsNullOrEmpty(startParams.AuthName))
                parameters.Env.Add($"SIP_GW_AUTH_NAME={startParams.AuthName}");

            return parameters;
        }
    }
}
