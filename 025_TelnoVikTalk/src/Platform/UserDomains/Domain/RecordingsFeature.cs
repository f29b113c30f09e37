/*
 * Holds recording feature settings: the two flags, caps on duration, threads, size and local
 * duration, switches for cloud, auto-meeting and audio-track recording, and a resolution.
 * Create(limit, options) takes every value except Enabled and Resolution from the limit, turning
 * unlimited NumberLimit values into null. CreateLimit turns the nullable fields back into
 * NumberLimit values, and CreateOptions carries Enabled and Resolution. SystemModify copies every
 * cap and switch from another instance but leaves Resolution alone. The Set methods change single
 * fields.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    /// <summary>
    /// The options add a resolution string to Enabled; it is the only value Create takes from
    /// options besides Enabled.
    /// </summary>
    public class RecordingsFeatureOptions : FeatureOptions, IFeatureOptions<RecordingsFeatureOptions>
    {
        public string? Resolution { get; private set; }

        public RecordingsFeatureOptions(bool enabled, string? resolution)
            : base(enabled)
        {
            Resolution = resolution;
        }

        public static RecordingsFeatureOptions CreateDefault()
        {
            // Enabled, with no resolution.
            return new RecordingsFeatureOptions(true, null);
        }
    }

    [FeatureIdentity(FeatureType.Recording, ProductType.Vcs)]
    public class RecordingsFeatureSettings : FeatureSettings, IFeatureSettings<RecordingsFeatureSettings, RecordingFeatureLimit, RecordingsFeatureOptions>
    {
        /// <summary>
        /// The duration cap used by CreateDefault: 120 minutes, or two hours.
        /// </summary>
        private const int DefaultMaxDurationMinutes = 120;

        /// <summary>
        /// Internal JSON constructor. Its optional parameters default to no thread, size or
        /// local-duration cap, auto-meeting and cloud recording on, audio-track recording off and
        /// no resolution.
        /// </summary>
        [JsonConstructor]
        internal RecordingsFeatureSettings(bool available,
                                           bool enabled,
                                           int maxDurationMinutes,
                                           int? maxThreadCount = null,
                                           int? maxRecordingsSize = null,
                                           bool enableAutoMeetingRecording = true,
                                           bool enableCloudRecording = true,
                                           int? localRecordingMaxDurationMinutes = null,
                                           bool audioTracksRecording = false,
                                           string? resolution = null)
            : base(available, enabled)
        {
            MaxDurationMinutes = maxDurationMinutes;
            MaxThreadCount = maxThreadCount;
            MaxRecordingsSize = maxRecordingsSize;
            EnableAutoMeetingRecording = enableAutoMeetingRecording;
            EnableCloudRecording = enableCloudRecording;
            LocalRecordingMaxDurationMinutes = localRecordingMaxDurationMinutes;
            AudioTracksRecording = audioTracksRecording;
            Resolution = resolution;
        }

        public int MaxDurationMinutes { get; private set; }
        public int? MaxThreadCount { get; private set; }
        public int? MaxRecordingsSize { get; private set; }
        public bool EnableAutoMeetingRecording { get; private set; }
        public bool EnableCloudRecording { get; private set; }
        public int? LocalRecordingMaxDurationMinutes { get; private set; }
        public bool AudioTracksRecording { get; private set; }
        public string? Resolution { get; private set; }

        /// <summary>
        /// This public factory cannot set Resolution, so instances made here have a null
        /// Resolution.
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
        {
            return new RecordingsFeatureSettings(available,
                                                 enabled,
                                                 maxDurationMinutes,
                                                 maxThreadCount,
                                                 maxRecordingsSize,
                                                 enableAutoMeetingRecording,
                                                 enableCloudRecording,
                                                 localRecordingMaxDurationMinutes,
                                                 audioTracksRecording);
        }

        public static RecordingsFeatureSettings CreateDefault()
        {
            // Available and enabled, with a 120-minute cap, no thread, size or local-duration cap,
            // auto-meeting and cloud recording on, and audio tracks off.
            return new RecordingsFeatureSettings(true,
                                                 true,
                                                 DefaultMaxDurationMinutes,
                                                 null,
                                                 null,
                                                 true,
                                                 true,
                                                 null,
                                                 false);
        }

        /// <summary>
        /// Resolution is not copied, so it keeps this instance's value. The cast throws
        /// InvalidCastException for another settings type, and the base call runs last.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            var recordingExtSettings = (RecordingsFeatureSettings)settings;
            MaxDurationMinutes = recordingExtSettings.MaxDurationMinutes;
            MaxThreadCount = recordingExtSettings.MaxThreadCount;
            MaxRecordingsSize = recordingExtSettings.MaxRecordingsSize;
            EnableAutoMeetingRecording = recordingExtSettings.EnableAutoMeetingRecording;
            EnableCloudRecording = recordingExtSettings.EnableCloudRecording;
            LocalRecordingMaxDurationMinutes = recordingExtSettings.LocalRecordingMaxDurationMinutes;
            AudioTracksRecording = recordingExtSettings.AudioTracksRecording;
            base.SystemModify(settings);
        }

        /// <summary>
        /// Each Set method assigns without range checks, so a zero or negative duration is stored
        /// as given.
        /// </summary>
        public void SetMaxDurationMinutes(int maxDurationMinutes)
        {
            MaxDurationMinutes = maxDurationMinutes;
        }

        /// <summary>
        /// Null removes the thread cap, which matches how Create reads an unlimited limit.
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

        /// <summary>
        /// Null stores no local duration cap, and CreateLimit passes that null to
        /// NumberLimit.FromNumber.
        /// </summary>
        public void SetLocalRecordingMaxDurationMinutes(int? localRecordingMaxDurationMinutes)
        {
            LocalRecordingMaxDurationMinutes = localRecordingMaxDurationMinutes;
        }

        public static RecordingsFeatureSettings Create(RecordingFeatureLimit limit, RecordingsFeatureOptions options)
        {
            // Maps an unlimited NumberLimit to null and any other to its Limit. For example, an
            // unlimited MaxThreadCount gives null, and a limit of 4 gives 4.
            int? GetValue(NumberLimit numberLimit) => numberLimit.IsUnlimited ? null : numberLimit.Limit;

            // MaxDurationMinutes is a plain int on the limit, so it is copied without the null
            // mapping.
            return new RecordingsFeatureSettings(available: limit.Available,
                                                 enabled: options.Enabled,
                                                 maxDurationMinutes: limit.MaxDurationMinutes,
                                                 maxThreadCount: GetValue(limit.MaxThreadCount),
                                                 maxRecordingsSize: GetValue(limit.MaxRecordingsSize),
                                                 enableAutoMeetingRecording: limit.EnableAutoMeetingRecording,
                                                 enableCloudRecording: limit.EnableCloudRecording,
                                                 localRecordingMaxDurationMinutes: GetValue(limit.LocalRecordingMaxDurationMinutes),
                                                 audioTracksRecording: limit.AudioTracksRecording,
                                                 resolution: options.Resolution);
        }

        public RecordingsFeatureOptions CreateOptions()
        {
            // Resolution lives only in the options and settings, not in the limit.
            return new RecordingsFeatureOptions(Enabled, Resolution);
        }

        public RecordingFeatureLimit CreateLimit()
        {
            // The arguments are positional, so they must follow RecordingFeatureLimit's
            // constructor order. Here cloud recording is passed before auto-meeting recording, the
            // other way round from this class's own constructor. Each nullable cap goes through
            // NumberLimit.FromNumber, the counterpart of GetValue in Create.
            return new RecordingFeatureLimit(Available,
                                             MaxDurationMinutes,
                                             NumberLimit.FromNumber(MaxThreadCount),
                                             NumberLimit.FromNumber(MaxRecordingsSize),
                                             EnableCloudRecording,
                                             EnableAutoMeetingRecording,
                                             NumberLimit.FromNumber(LocalRecordingMaxDurationMinutes),
                                             AudioTracksRecording);
        }
    }
}
