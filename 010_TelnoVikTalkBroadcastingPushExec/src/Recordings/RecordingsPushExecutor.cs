/*
 * Runs recording tasks as Docker containers. RunRecording creates a new task in the repository,
 * and RetryRecording asks the repository to retry an existing one. Both open a log scope with the
 * task id and pass the task to the inherited PushExecute. The RunContainer override receives a
 * host, builds start parameters, creates the volumes the task needs and starts a container
 * configured from ExecutorConfiguration and those parameters.
 */
using Docker.DotNet.Models;
using TelnoVik.Talk.Broadcasting.Constants;
using TelnoVik.Talk.Broadcasting.Executors.Configuration;
using TelnoVik.Talk.Broadcasting.Executors.Docker;
using TelnoVik.Talk.Broadcasting.Executors.Extensions;
using TelnoVik.Talk.Broadcasting.Executors.Recordings;
using TelnoVik.Talk.Broadcasting.Push.HostPool;
using TelnoVik.Talk.Broadcasting.Push.HostPool.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Exceptions;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;
using TelnoVik.Talk.Common.Log;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Broadcasting.Push.Executors.Recordings
{
    public class RecordingsPushExecutor : PushExecutorService<RecordingTask>, IRecordingsPushExecutor, IRecordingsExecutor
    {
        public RecordingsPushExecutor(
            IBroadcastingHostPoolService hostPool,
            IDockerRuntime dockerRuntime,
            ILogger<PushExecutorService<RecordingTask>> logger,
            IRecordingTasksRepository repository,
            IRecordingTasksService recordingTasksService,
            ExecutorConfiguration executorConfiguration)
            : base(hostPool, dockerRuntime, logger)
        {
            _repository = repository;
            _recordingTasksService = recordingTasksService;
            _executorConfiguration = executorConfiguration;
        }

        /// <summary>
        /// Throws TaskNotFoundException when the repository returns null for the id. The scope
        /// opens only after the task is found, so log entries written during PushExecute carry its
        /// id.
        /// </summary>
        public async Task RetryRecording(string taskId, CancellationToken token = default)
        {
            var task = await _repository.RetryTask(taskId, token: token) ?? throw new TaskNotFoundException();

            using var scope = LogContextScope.Create(("taskId", task.Id));
            await PushExecute(task, token: token);
        }

        public async Task RunRecording(RecordingOptions options, string domainUrl, string recordingId = null, CancellationToken token = default)
        {
            // For example, a StreamingKey of "lecture" gives something like "lecture_3f9a1", using
            // the first five characters of a new Guid. A null key gives "stream_3f9a1".
            recordingId ??= $"{options.StreamingKey ?? "stream"}_{Guid.NewGuid().ToString()[..5]}";
            var task = await _repository.CreateRecordingTask(
                recordingId,
                domainUrl,
                new List<KeyValuePair<string, string>>(),
                options,
                token: token);
            using var scope = LogContextScope.Create(("taskId", task.Id));
            await PushExecute(task, token: token);
        }

        /// <summary>
        /// Builds the recorder container spec from the image in configuration, a name derived from
        /// the recorder id, environment variables, labels, volume mounts and a /tmp tmpfs.
        /// </summary>
        private CreateContainerParameters CreateContainerParameters(
            string taskId,
            string recorderId,
            string sessionToken,
            string hostId,
            StartRecordingParams startParams)
        {
            var containerParameters = new CreateContainerParameters
            {
                Image = _executorConfiguration.DockerRecorderImage,
                Name = DockerExtension.GetRecordingContainerName(recorderId),
                HostConfig = ExecutorExtensions.CreateHostConfig(withRuntime: true, timeout: 5)
            };

            // Booleans are lower-cased, so True becomes "true". MaxDuration is written in total
            // minutes, so 1.5 hours gives "90".
            var environments = new List<string>
            {
                $"RECORDING_URL={startParams.RecorderUrl}",
                $"RECORDER_ID={recorderId}",
                $"TASK_SESSION_TOKEN={sessionToken}",
                $"HOST_ID={hostId}",
                $"UPLOAD_RECORDING_ID={startParams.RecorderPublicKey}",
                $"API_KEY={_executorConfiguration.ApiKey}",
                $"AUDIO_RECORDING={startParams.AudioRecording.ToString().ToLower()}",
                $"MAX_DURATION_IN_MINUTES={startParams.MaxDuration.TotalMinutes}",
                $"UPLOAD_ENABLED={startParams.UploadEnabled.ToString().ToLower()}",
                $"SCREEN_SIZE={startParams.RecordingScreenSize}",
            };

            containerParameters.Env = environments;
            // The volumes created in RunContainer carry the same recorder.id and task.id labels.
            containerParameters.Labels = new Dictionary<string, string> {{"recorder.id", recorderId}, {"task.id", taskId}};

            // These flags mirror the volume creation in RunContainer. Video applies whenever
            // upload is enabled, and audio only when upload and audio recording are both on.
            containerParameters = containerParameters.AddRecordingVolumeMount(recorderId,
                isAudioEnabled: startParams is {UploadEnabled: true, AudioRecording: true},
                isVideoEnabled: startParams.UploadEnabled);

            // Optional variables are added only when non-empty, so the container gets no blank
            // entries.
            if (!string.IsNullOrEmpty(startParams.StreamKey))
                containerParameters.Env.Add($"STREAM_KEY={startParams.StreamKey}");

            if (!string.IsNullOrEmpty(startParams.UploadDomainHost))
                containerParameters.Env.Add($"UPLOAD_DOMAIN_HOST={startParams.UploadDomainHost}");

            if (!string.IsNullOrEmpty(startParams.StreamingUrl))
            {
                containerParameters.Env.Add($"STREAMING_ADDRESS={startParams.StreamingUrl}");
                if (startParams.EnableStreamingRecording.Value)
                    containerParameters.Env.Add("STREAMING_RECORDING_ENABLED=1");
            }
            
            // Gives the container a memory-backed /tmp capped at TmpFsSize bytes.
            containerParameters.HostConfig.Mounts = new List<Mount>
            {
                new()
                {
                    Type = "tmpfs",
                    TmpfsOptions = new TmpfsOptions {SizeBytes = TmpFsSize},
                    Target = "/tmp"
                }
            };

            return containerParameters;
        }

        /// <summary>
        /// The volumes are created on the host's Docker address before the container, because the
        /// container spec mounts them.
        /// </summary>
        protected override async Task RunContainer(RecordingTask task, BroadcastingHostInfo host, CancellationToken token)
        {
            var startParams = await _recordingTasksService.CreateStartRecordingParams(task, token);
            if (startParams.UploadEnabled)
            {
                await DockerRuntime.CreateVolume(host.DockerHostAddress, task.RecorderId.GetVolumeName(VolumeTypes.Video),
                    new List<KeyValuePair<string, string>>
                    {
                        new("volume.type", VolumeTypes.Video.ToString()),
                        new("task.id", task.Id),
                        new("recorder.id", task.RecorderId)
                    }, token);
            }

            if (startParams is {UploadEnabled: true, AudioRecording: true})
            {
                await DockerRuntime.CreateVolume(host.DockerHostAddress, task.RecorderId.GetVolumeName(VolumeTypes.Audio),
                    new List<KeyValuePair<string, string>>
                    {
                        new("volume.type", VolumeTypes.Audio.ToString()),
                        new("task.id", task.Id),
                        new("recorder.id", task.RecorderId)
                    }, token);
            }

            var containerParameters = CreateContainerParameters(task.Id, task.RecorderId, task.SessionToken, host.Id, startParams);
            await DockerRuntime.RunContainer(host.DockerHostAddress, containerParameters, token);
        }

        private readonly ExecutorConfiguration _executorConfiguration;
        private readonly IRecordingTasksService _recordingTasksService;
        private readonly IRecordingTasksRepository _repository;
        /// <summary>
        /// 5 × 1024³ is 5,368,709,120 bytes (5 GiB). The L suffix keeps the product in long, since
        /// it exceeds int's maximum of 2,147,483,647.
        /// </summary>
        private const long TmpFsSize = 5L * 1024 * 1024 * 1024;
    }
}
