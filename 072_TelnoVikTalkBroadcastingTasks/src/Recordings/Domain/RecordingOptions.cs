/*
 * Settings for one recording, fixed when the task is created: key, duration limit, screen size,
 * audio, an optional streaming target, creator, room, ticket, domain, trace id and the immutable
 * flag. Each property is set only in the constructor. RecordingTasksService reads these values to
 * build StartRecordingParams. DomainId and the room name are used to issue the sign-in token and
 * to look up the room. StreamingUrl decides whether the recorder runs in recording or streaming
 * mode.
 */
using TelnoVik.Talk.Broadcasting.Domain;
using TelnoVik.Talk.Rooms.Utils;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain
{
    public class RecordingOptions
    {
        public RecordingOptions(
            string recordingPublicKey,
            TimeSpan maxDuration,
            DisplayResolution recordingScreenSize,
            bool audioRecording,
            string? streamingKey,
            string? streamingUrl,
            bool? enableStreamingRecording,
            string creatorId,
            ConferenceRoom room,
            string? roomTicketId,
            string domainId,
            string? traceId,
            bool immutable
        )
        {
            RecordingPublicKey = recordingPublicKey;
            MaxDuration = maxDuration;
            RecordingScreenSize = recordingScreenSize;
            AudioRecording = audioRecording;
            StreamingKey = streamingKey;
            StreamingUrl = streamingUrl;
            EnableStreamingRecording = enableStreamingRecording;
            CreatorId = creatorId;
            ConferenceRoom = room;
            RoomTicketId = roomTicketId;
            DomainId = domainId;
            TraceId = traceId;
            Immutable = immutable;
        }

        public string RecordingPublicKey { get; private set; }
        /// <summary>
        /// Passed on unchanged as StartRecordingParams.StreamKey.
        /// </summary>
        public string? StreamingKey { get; private set; }
        public bool AudioRecording { get; private set; }
        public ConferenceRoom ConferenceRoom { get; private set; }
        public string CreatorId { get; private set; }
        public string DomainId { get; private set; }
        /// <summary>
        /// If StreamingUrl is set, this flag alone decides StartRecordingParams.UploadEnabled.
        /// </summary>
        public bool? EnableStreamingRecording { get; private set; }
        public TimeSpan MaxDuration { get; private set; }
        public DisplayResolution RecordingScreenSize { get; private set; }
        /// <summary>
        /// When this is non-empty, it is added to the recorder URL as the ticketId query argument.
        /// </summary>
        public string? RoomTicketId { get; private set; }
        /// <summary>
        /// Null or empty means a plain recording. Any other value switches recorderType to
        /// "streaming" and turns Wayland off.
        /// </summary>
        public string? StreamingUrl { get; private set; }
        public string? TraceId { get; private set; }
        /// <summary>
        /// When true, the recorder URL gets immutable=true.
        /// </summary>
        public bool Immutable { get; private set; }
    }
}
