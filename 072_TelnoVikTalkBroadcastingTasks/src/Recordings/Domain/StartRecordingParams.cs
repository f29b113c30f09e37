/*
 * Values handed to a recorder when it starts: the recording key, the page URL to open, the
 * streaming target, limits, the sign-in token and the Wayland choice. UploadEnabled is worked out
 * once in the constructor from the streaming settings.
 * RecordingTasksService.CreateStartRecordingParams fills these values from RecordingOptions.
 */
using TelnoVik.Talk.Broadcasting.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain
{
    public class StartRecordingParams
    {
        public StartRecordingParams(
            string recordingUniqueKey,
            string recorderUrl,
            string? streamingUrl,
            bool? enableStreamingRecording,
            TimeSpan maxDuration,
            bool audioRecording,
            DisplayResolution recordingScreenSize,
            string? streamKey,
            string signInToken,
            bool useWayland = false
        )
        {
            SignInToken = signInToken;
            UseWayland = useWayland;
            // The caller passes RecordingOptions.RecordingPublicKey here, under the parameter name
            // recordingUniqueKey.
            RecorderPublicKey = recordingUniqueKey;
            RecorderUrl = recorderUrl;
            StreamingUrl = streamingUrl;
            EnableStreamingRecording = enableStreamingRecording;
            MaxDuration = maxDuration;
            AudioRecording = audioRecording;
            // UploadEnabled is true when there is no streaming URL. For example, a null URL gives
            // true. A URL with EnableStreamingRecording true gives true, and the same URL with
            // false gives false.
            UploadEnabled = string.IsNullOrEmpty(StreamingUrl) || EnableStreamingRecording!.Value;
            RecordingScreenSize = recordingScreenSize;
            StreamKey = streamKey;
        }

        public bool? EnableStreamingRecording { get; }
        public string? StreamKey { get; }
        public bool AudioRecording { get; private set; }
        public TimeSpan MaxDuration { get; private set; }
        public string RecorderPublicKey { get; private set; }
        public string RecorderUrl { get; private set; }
        public DisplayResolution RecordingScreenSize { get; private set; }

        public string? StreamingUrl { get; private set; }
        public bool UploadEnabled { get; private set; }

        public string SignInToken { get; private set; }
        public bool UseWayland { get; private set; }
    }
}
