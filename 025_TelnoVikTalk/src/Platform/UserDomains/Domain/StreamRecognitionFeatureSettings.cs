/*
 * Describes the stream recognition feature as a parent switch with two sub-features, subtitles and
 * transcript. Availability comes from a tariff limit and on/off choices come from options.
 * Create(limit, options) merges the two into settings, and CreateLimit and CreateOptions split the
 * settings back into those parts. Modify changes only enabled flags, while SystemModify replaces
 * the sub-feature objects outright with those of another settings instance.
 */
using MongoDB.Bson.Serialization.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class StreamRecognitionFeatureOptions : FeatureOptions, IFeatureOptions<StreamRecognitionFeatureOptions>
    {
        public StreamRecognitionFeatureOptions(bool enabled, bool subtitlesEnabled, bool transcriptEnabled)
            : base(enabled)
        {
            SubtitlesEnabled = subtitlesEnabled;
            TranscriptEnabled = transcriptEnabled;
        }

        public bool SubtitlesEnabled { get; set; }

        public bool TranscriptEnabled { get; set; }

        public static StreamRecognitionFeatureOptions CreateDefault()
        {
            return new StreamRecognitionFeatureOptions(false, false, false);
        }
    }

    [FeatureIdentity(FeatureType.StreamRecognition, ProductType.Vcs)]
    public class StreamRecognitionFeatureSettings : FeatureSettings, IFeatureSettings<StreamRecognitionFeatureSettings, StreamRecognitionFeatureLimit, StreamRecognitionFeatureOptions>
    {
        /// <summary>
        /// True only when both the parent and the subtitles sub-feature report active; with the
        /// parent inactive, subtitles read as inactive whatever the sub-feature itself holds.
        /// </summary>
        public bool IsSubtitlesActive => IsActive && SubtitlesFeature.IsActive;

        public bool IsTranscriptActive => IsActive && TranscriptFeature.IsActive;

        [BsonConstructor]
        public StreamRecognitionFeatureSettings()
        {
        }

        private StreamRecognitionFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        /// <summary>
        /// Starts as NotAvailable, so settings built by CreateDefault or the Bson constructor have
        /// a subtitles sub-feature before one is ever assigned.
        /// </summary>
        [FeatureIdentity(FeatureType.StreamRecognitionSubtitles, ProductType.Vcs)]
        public FeatureSettings SubtitlesFeature { get; set; } = NotAvailable;

        [FeatureIdentity(FeatureType.StreamRecognitionTranscript, ProductType.Vcs)]
        public FeatureSettings TranscriptFeature { get; set; } = NotAvailable;

        public static StreamRecognitionFeatureSettings CreateDefault()
        {
            return new StreamRecognitionFeatureSettings(false, false);
        }

        public static StreamRecognitionFeatureSettings Create(bool available, bool enabled, FeatureSettings subtitlesFeature, FeatureSettings transcriptFeature)
        {
            return new StreamRecognitionFeatureSettings(available, enabled)
                   {SubtitlesFeature = subtitlesFeature, TranscriptFeature = transcriptFeature};
        }

        /// <summary>
        /// Each sub-feature takes its availability from the limit and its enabled flag from the
        /// options; e.g. SubtitlesAvailable false with SubtitlesEnabled true gives subtitles with
        /// available false and enabled true.
        /// </summary>
        public static StreamRecognitionFeatureSettings Create(StreamRecognitionFeatureLimit limit, StreamRecognitionFeatureOptions options)
        {
            var subtitles = new FeatureSettings(limit.SubtitlesAvailable, options.SubtitlesEnabled);
            var transcript = new FeatureSettings(limit.TranscriptAvailable, options.TranscriptEnabled);
            return Create(limit.Available, options.Enabled, subtitles, transcript);
        }

        public StreamRecognitionFeatureOptions CreateOptions()
        {
            return new StreamRecognitionFeatureOptions(Enabled, SubtitlesFeature.Enabled, TranscriptFeature.Enabled);
        }

        public StreamRecognitionFeatureLimit CreateLimit()
        {
            return new StreamRecognitionFeatureLimit(Available, SubtitlesFeature.Available, TranscriptFeature.Available);
        }

        /// <summary>
        /// Changes only enabled flags; the availability of the parent and of both sub-features
        /// stays as it was.
        /// </summary>
        public void Modify(bool enabled, bool subtitles, bool transcript)
        {
            Enabled = enabled;
            SubtitlesFeature.Modify(subtitles);
            TranscriptFeature.Modify(transcript);
        }

        public override void SystemModify(FeatureSettings settings)
        {
            // The cast means a settings object of another type throws InvalidCastException; the
            // source's sub-feature objects are assigned as they are, so both instances then hold
            // the same objects.
            var recognitionSettings = (StreamRecognitionFeatureSettings)settings;
            TranscriptFeature = recognitionSettings.TranscriptFeature;
            SubtitlesFeature = recognitionSettings.SubtitlesFeature;
            base.SystemModify(settings);
        }
    }
}
