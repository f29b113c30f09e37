/*
 * Helpers used by the container builders and for volume handling. AddRecordingVolumeMount binds
 * per-task named volumes, the label readers pull ids back out of volume labels, and IsUsed decides
 * whether a volume is still attached. The name helpers fix the container and volume names. A
 * single generated regex splits image strings into name and tag, and GetDockerImage uses it to
 * swap in a specific tag.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Docker.DotNet.Models;

using TelnoVik.Talk.Broadcasting.Constants;
using TelnoVik.Talk.Broadcasting.Executors.Docker;

namespace TelnoVik.Talk.Broadcasting.Executors.Extensions
{
    public static partial class DockerExtension
    {
        /// <summary>
        /// Creates Binds and Env if they are null, then binds volumes named by GetVolumeName. For
        /// task abc with video on, it adds abc_video:/recording/video and
        /// RECORDING_VIDEO_VOLUME_DIR. The host log bind to /opt/chrome is added on every call,
        /// even when both flags are false.
        /// </summary>
        public static CreateContainerParameters AddRecordingVolumeMount(this CreateContainerParameters config, string taskId, bool audioRecording, bool videoRecording)
        {
            config.HostConfig.Binds ??= new List<string>();
            config.Env ??= new List<string>();
            if (videoRecording)
            {
                config.HostConfig.Binds.Add($"{GetVolumeName(taskId, VolumeTypes.Video)}:/recording/video");
                config.Env.Add("RECORDING_VIDEO_VOLUME_DIR=/recording/video");
            }
            if (audioRecording)
            {
                config.HostConfig.Binds.Add($"{GetVolumeName(taskId, VolumeTypes.Audio)}:/recording/audio");
                config.Env.Add("RECORDING_AUDIO_VOLUME_DIR=/recording/audio");
            }
            config.HostConfig.Binds.Add("/var/log/recorder:/opt/chrome");

            return config;
        }

        /// <summary>
        /// Returns null when the volume has no labels or lacks the recorder.id label. The readers
        /// below follow the same pattern with their own keys.
        /// </summary>
        public static string? GetRecorderId(this VolumeResponse volume)
        {
            string? recorderId = null;
            volume.Labels?.TryGetValue("recorder.id", out recorderId);
            return recorderId;
        }

        public static string? GetRecorderPublicKey(this VolumeResponse volume)
        {
            string? recorderPublicKey = null;
            volume.Labels?.TryGetValue("recorder.key", out recorderPublicKey);
            return recorderPublicKey;
        }

        public static string? GetBroadcastingTaskId(this VolumeResponse volume)
        {
            string? broadcastingTaskId = null;
            volume.Labels?.TryGetValue("task.id", out broadcastingTaskId);
            return broadcastingTaskId;
        }

        public static string? GetDomainUrl(this VolumeResponse volume)
        {
            string? domainUrl = null;
            volume.Labels?.TryGetValue("task.upload.domain.host", out domainUrl);
            return domainUrl;
        }

        /// <summary>
        /// Uses the reference count when Docker supplied usage data. Otherwise it asks the runtime
        /// for containers filtered by this volume's name and treats any result as in use.
        /// </summary>
        public static async Task<bool> IsUsed(this VolumeResponse volume, IDockerRuntime dockerRuntime, string hostAddress)
        {
            if (volume.UsageData != null)
                return volume.UsageData.RefCount > 0;

            var filters = new Dictionary<string, IDictionary<string, bool>> {{"volume", new Dictionary<string, bool> {{volume.Name, true}}}};
            var containers = await dockerRuntime.GetContainers(hostAddress, filters);
            return containers.Length > 0;
        }

        /// <summary>
        /// Container names are a fixed prefix plus an id. SIP bridge and SIP gateway names differ
        /// only by Sip_ versus Sip_Out_.
        /// </summary>
        public static string GetRecordingContainerName(string recorderId)
        {
            return $"Recorder_{recorderId}";
        }

        public static string GetRelayContainerName(string broadcastingTaskId)
        {
            return $"Relay_{broadcastingTaskId}";
        }

        public static string GetSipBridgeContainerName(string broadcastingTaskId)
        {
            return $"Sip_{broadcastingTaskId}";
        }

        public static string GetSipGatewayContainerName(string broadcastingTaskId)
        {
            return $"Sip_Out_{broadcastingTaskId}";
        }

        /// <summary>
        /// The enum name is lower-cased, so task abc with VolumeTypes.Audio gives abc_audio.
        /// </summary>
        public static string GetVolumeName(string taskIdId, VolumeTypes volumeType)
        {
            return $"{taskIdId}_{volumeType.ToString().ToLower()}";
        }

        /// <summary>
        /// Сделано для обратной совместимости
        /// </summary>
        [Obsolete("Сделано для обратной совместимости")]
        public static VolumeTypes GetDataType(this VolumeResponse volume)
        {
            // Takes the segment after the first underscore, so abc_video parses, ignoring case, to
            // Video. A failed parse returns the default VolumeTypes value, and a name with no
            // underscore throws IndexOutOfRangeException.
            var volumeTypeString = volume.Name.Split("_")[1];
            Enum.TryParse(volumeTypeString, true, out VolumeTypes videoType);
            return videoType;
        }

        /// <summary>
        /// Group 1 is the image name up to a colon and group 2 is the optional tag after it, so
        /// app:1.2 gives app and 1.2.
        /// </summary>
        private static readonly Regex DockerImageRegex = DockerImageRegexFn();

        /// <summary>
        /// Throws when the regex finds no match anywhere in the string.
        /// </summary>
        public static string GetDockerImageName(string defaultDockerImage)
        {
            var dockerImageMatch = DockerImageRegex.Match(defaultDockerImage);
            if (dockerImageMatch.Success && dockerImageMatch.Groups.TryGetValue("1", out var match))
                return match.Value;
            throw new Exception("Invalid docker image name");
        }

        public static string GetDockerImageTag(string defaultDockerImage)
        {
            var dockerImageMatch = DockerImageRegex.Match(defaultDockerImage);
            if (dockerImageMatch.Success && dockerImageMatch.Groups.TryGetValue("2", out var match))
                return match.Value;
            throw new Exception("Invalid docker image name");
        }

        /// <summary>
        /// A null or empty tag returns the default image unchanged. Otherwise the default's tag is
        /// replaced, so app:1.0 with tag 2.0 gives app:2.0.
        /// </summary>
        public static string GetDockerImage(string defaultDockerImage, string? specificTag)
        {
            if (string.IsNullOrEmpty(specificTag))
                return defaultDockerImage;
            return $"{GetDockerImageName(defaultDockerImage)}:{specificTag}";
        }

        [GeneratedRegex(@"([a-zA-Z\d_][a-zA-Z\d-_./]+):?([a-zA-Z\d_][a-zA-Z\d-_.]{0,127})?")]
        private static partial Regex DockerImageRegexFn();
    }
}
