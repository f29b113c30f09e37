/*
 * Holds the recording settings of a domain: a maximum duration, optional thread, size and
 * local-duration limits, and switches for automatic meeting recording, cloud recording and
 * audio-track recording. Instances come from Create, which takes the same defaults as the internal
 * constructor, or from CreateDefault. After that they change through the individual setter methods
 * or by SystemModify, which copies every field of another instance and then the base fields. No
 * value is range-checked anywhere, so a zero or negative duration is stored as given.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class RecordingsFeatureSettings : FeatureSettings
    {
        /// <summary>
        /// Used only by CreateDefault, so a default instance allows recordings up to 120 minutes.
        /// </summary>
        private const int DefaultMaxDurationMinutes = 120;
        public int MaxDurationMinutes { get; private set; }
        public int? MaxThreadCount { get; private set; }
        public int? MaxRecordingsSize { get; private set; }
        public bool EnableAutoMeetingRecording { get; private set; }
        public bool EnableCloudRecording { get; private set; }
        public int? LocalRecordingMaxDurationMinutes { get; private set; }
        public bool AudioTracksRecording { get; private set; }

        /// <summary>
        /// Any argument left out means no thread, size or local-duration limit (null), automatic
        /// and cloud recording on, and audio-track recording off.
        /// </summary>
        internal RecordingsFeatureSettings(bool available,
                                           bool enabled,
                                           int maxDurationMinutes,
                                           int? maxThreadCount = null,
                                           int? maxRecordingsSize = null,
                                           bool enableAutoMeetingRecording = true,
                                           bool enableCloudRecording = true,
                                           int? localRecordingMaxDurationMinutes = null,
                                           bool audioTracksRecording = false)
            : base(available, enabled)
        {
            MaxDurationMinutes = maxDurationMinutes;
            MaxThreadCount = maxThreadCount;
            MaxRecordingsSize = maxRecordingsSize;
            EnableAutoMeetingRecording = enableAutoMeetingRecording;
            EnableCloudRecording = enableCloudRecording;
            LocalRecordingMaxDurationMinutes = localRecordingMaxDurationMinutes;
            AudioTracksRecording = audioTracksRecording;
        }

        /// <summary>
        /// The public way in, because the constructor is internal. It passes every argument through
        /// unchanged.
        /// </summary>
        public static RecordingsFeatureSettings Create(bool available,
                                                       bool enabled,
                                                       int maxDurationMinutes,
                                                       int? maxThreadCount = null,
                                                       int? maxRecordingsSize = null,
                                                       bool enableAutoMeetingRecording = true,
                                                       bool enableCloudRecording = true,
                                                       int? localRecordingMaxDurationMinutes = null,
                                                       bool audioTracksRecording = false)
            => new RecordingsFeatureSettings(available,
                                             enabled,
                                             maxDurationMinutes,
                                             maxThreadCount,
                                             maxRecordingsSize,
                                             enableAutoMeetingRecording,
                                             enableCloudRecording,
                                             localRecordingMaxDurationMinutes,
                                             audioTracksRecording);

        /// <summary>
        /// The result is available and enabled, with 120 minutes, all three optional limits null,
        /// auto and cloud recording true and audio tracks false.
        /// </summary>
        public static RecordingsFeatureSettings CreateDefault()
            => new RecordingsFeatureSettings(true, true, DefaultMaxDurationMinutes);

        /// <summary>
        /// The argument must be a RecordingsFeatureSettings, or the cast throws
        /// InvalidCastException before anything is copied. All seven recording fields are
        /// overwritten, including nulls, so a source with no thread limit clears this one's limit.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            var recordingsSettings = (RecordingsFeatureSettings)settings;
            MaxDurationMinutes = recordingsSettings.MaxDurationMinutes;
            MaxThreadCount = recordingsSettings.MaxThreadCount;
            MaxRecordingsSize = recordingsSettings.MaxRecordingsSize;
            EnableAutoMeetingRecording = recordingsSettings.EnableAutoMeetingRecording;
            EnableCloudRecording = recordingsSettings.EnableCloudRecording;
            LocalRecordingMaxDurationMinutes = recordingsSettings.LocalRecordingMaxDurationMinutes;
            AudioTracksRecording = recordingsSettings.AudioTracksRecording;
            base.SystemModify(settings);
        }

        /// <summary>
        /// AudioTracksRecording has no setter method like this one. It changes only through
        /// construction or SystemModify.
        /// </summary>
        public void SetMaxDurationMinutes(int maxDurationMinutes)
        {
            MaxDurationMinutes = maxDurationMinutes;
        }

        /// <summary>
        /// Passing null stores null, which removes any earlier value.
        /// </summary>
        public void SetMaxThreadCount(int? maxThreadCount)
        {
            MaxThreadCount = maxThreadCount;
        }

        public void SetMaxRecordingsSize(int? maxRecordingsSize)
        {
            MaxRecordingsSize = maxRecordingsSize;
        }

        public void SetEnableAutoMeetingRecording(bool enableAutoMeetingRecording)
        {
            EnableAutoMeetingRecording = enableAutoMeetingRecording;
        }

        public void SetEnableCloudRecording(bool enableCloudRecording)
        {
            EnableCloudRecording = enableCloudRecording;
        }

        public void SetLocalRecordingMaxDurationMinutes(int? localRecordingMaxDurationMinutes)
        {
            LocalRecordingMaxDurationMinutes = localRecordingMaxDurationMinutes;
        }
    }
}
