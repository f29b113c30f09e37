/*
 * Builds the Docker create request for a recording container from StartRecordingParams: image, a
 * name derived from the recorder id, the executor host's name as hostname, a CPU-limited host
 * config, environment variables and task labels. AddRecordingVolumeMount adds the upload volume
 * binds, streaming or Wayland settings are added depending on the input, and a tmpfs at /tmp is
 * attached last.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Docker.DotNet.Models;

using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;

namespace TelnoVik.Talk.Broadcasting.Executors.Extensions.ContainerParameters
{
    public static class StartRecordingParamsExtensions
    {
        private const long TmpFsSize = 4294967296; // 4 GB
        /// <summary>
        /// Resolved once when the type is first used, so every recording container gets the
        /// executor machine's hostname.
        /// </summary>
        private static readonly string HostName = Dns.GetHostName();

        public static CreateContainerParameters ToCreateContainerParameters(
            this StartRecordingParams startParams,
            string taskId,
            string sessionToken,
            string hostId,
            string dockerImage,
            string apiKey,
            string recorderId, string? extraHosts = null, string? networkName = null)
        {
            var parameters = new CreateContainerParameters
            {
                Image = dockerImage,
                Name = DockerExtension.GetRecordingContainerName(recorderId),
                Hostname = HostName,
                HostConfig = ExecutorExtensions.CreateHostConfig(true, 4, extraHosts, networkName),
            };

            // MAX_DURATION_IN_MINUTES uses TotalMinutes, which is a double, so 90 seconds gives
            // 1.5. AUDIO_RECORDING is lower-cased to true or false.
            parameters.Env = new List<string>
            {
                $"RECORDING_URL={startParams.RecorderUrl}",
                $"RECORDER_ID={recorderId}",
                $"TASK_SESSION_TOKEN={sessionToken}",
                $"TASK_ID={taskId}",
                $"HOST_ID={hostId}",
                $"UPLOAD_RECORDING_ID={startParams.RecorderPublicKey}",
                $"API_KEY={apiKey}",
                $"AUDIO_RECORDING={startParams.AudioRecording.ToString().ToLower()}",
                $"MAX_DURATION_IN_MINUTES={startParams.MaxDuration.TotalMinutes}",
                $"SCREEN_SIZE={startParams.RecordingScreenSize}",
                $"SIGNIN_TOKEN={startParams.SignInToken}",
            };
            parameters.Labels = new Dictionary<string, string>
            {
                {"recorder.id", recorderId},
                {"task.id", taskId},
            };

            // The video volume is bound whenever upload is enabled. The audio volume is bound only
            // when upload is enabled and audio recording is on.
            parameters = parameters.AddRecordingVolumeMount(taskId, startParams?.UploadEnabled == true && startParams.AudioRecording, startParams.UploadEnabled);

            if (!string.IsNullOrEmpty(startParams.StreamKey))
                parameters.Env.Add($"STREAM_KEY={startParams.StreamKey}");

            // A streaming URL takes precedence, so Wayland is requested only when no streaming URL
            // is given.
            if (!string.IsNullOrEmpty(startParams.StreamingUrl))
            {
                parameters.Env.Add($"STREAMING_ADDRESS={startParams.StreamingUrl}");
                if (startParams.EnableStreamingRecording.Value)
                    parameters.Env.Add("STREAMING_RECORDING_ENABLED=1");
            }
            else if (startParams.UseWayland)
            {
                parameters.Env.Add("MCU_USE_WAYLAND=true");
            }

            // This sets Mounts, not Binds, so the recording binds added above stay alongside this
            // 4 GB tmpfs.
            parameters.HostConfig.Mounts = new List<Mount>
            {
                new()
                {
                    Type = "tmpfs",
                    TmpfsOptions = new TmpfsOptions {SizeBytes = TmpFsSize},
                    Target = "/tmp",
                },
            };
            return parameters;
        }
    }
}
