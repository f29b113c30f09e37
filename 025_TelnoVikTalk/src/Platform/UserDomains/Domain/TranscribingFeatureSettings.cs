/*
 * Describes transcription with three sub-features (short summary, protocol and diarization), an
 * edit permission and an optional encryption key. Create(limit, options) takes availability and
 * CanEdit from the limit, and takes the enabled flags and the key from the options. CreateLimit
 * and CreateOptions split a settings object back into those parts and read any missing sub-feature
 * as false. Modify toggles enabled flags, and SystemModify takes every value from another
 * instance.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class TranscribingFeatureOptions : FeatureOptions, IFeatureOptions<TranscribingFeatureOptions>
    {
        /// <summary>
        /// Initialized to true, so the enabled-only constructor leaves summarization, protocol and
        /// diarization all enabled.
        /// </summary>
        public bool SummarizationEnabled { get; set; } = true;

        public bool ProtocolEnabled { get; set; } = true;

        public bool DiarizationEnabled { get; set; } = true;

        public TranscribingFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public TranscribingFeatureOptions(bool enabled, bool protocolEnabled, bool summarizationEnabled, bool diarizationEnabled)
            : base(enabled)
        {
            ProtocolEnabled = protocolEnabled;
            SummarizationEnabled = summarizationEnabled;
            DiarizationEnabled = diarizationEnabled;
        }

        /// <summary>
        /// Carried into settings by Create(limit, options) and back out by CreateOptions; neither
        /// options constructor sets it.
        /// </summary>
        public EncryptionKey? EncryptionKey { get; set; }

        public static TranscribingFeatureOptions CreateDefault()
        {
            return new TranscribingFeatureOptions(true, true, true, true);
        }
    }

    [FeatureIdentity(FeatureType.Transcribe, ProductType.Vcs)]
    public class TranscribingFeatureSettings : FeatureSettings, IFeatureSettings<TranscribingFeatureSettings, TranscribingFeatureLimit, TranscribingFeatureOptions>
    {
        [JsonConstructor]
        internal TranscribingFeatureSettings(bool available, bool enabled, bool canEdit = false, FeatureSettings? summarization = null, FeatureSettings? protocol = null, FeatureSettings? diarization = null, EncryptionKey? encryptionKey = null)
            : base(available, enabled)
        {
            CanEdit = canEdit;
            // Null arguments fall back per sub-feature: summarization to Active, protocol and
            // diarization to NotAvailable; e.g. CreateDefault gets an active summary and the other
            // two not available.
            Summarization = summarization ?? Active;
            Protocol = protocol ?? NotAvailable;
            Diarization = diarization ?? NotAvailable;
            EncryptionKey = encryptionKey;
        }

        /// <summary>
        /// Taken from the limit in Create(limit, options) and returned through CreateLimit; it is
        /// not part of the options.
        /// </summary>
        public bool CanEdit { get; set; }

        [FeatureIdentity(FeatureType.ShortSummary, ProductType.Vcs)]
        public FeatureSettings? Summarization { get; set; }

        [NoFeatureIdentity]
        public FeatureSettings? Protocol { get; set; }

        [NoFeatureIdentity]
        public FeatureSettings? Diarization { get; set; }

        public EncryptionKey? EncryptionKey { get; set; }

        public static TranscribingFeatureSettings CreateDefault()
        {
            return new TranscribingFeatureSettings(false, false);
        }

        /// <summary>
        /// Thin wrapper over the constructor: summarizationShortSummary becomes Summarization and
        /// summarizationProtocol becomes Protocol, with the same null fallbacks.
        /// </summary>
        public static TranscribingFeatureSettings Create(
            bool available,
            bool enabled,
            bool canEdit = false,
            FeatureSettings? summarizationShortSummary = null,
            FeatureSettings? summarizationProtocol = null,
            FeatureSettings? diarization = null,
            EncryptionKey? encryptionKey = null)
        {
            return new TranscribingFeatureSettings(
                available,
                enabled,
                canEdit,
                summarizationShortSummary,
                summarizationProtocol,
                diarization,
                encryptionKey);
        }

        /// <summary>
        /// Only enabled flags change, and null sub-features are skipped; diarization is not touched
        /// here, and availability stays as it was.
        /// </summary>
        public void Modify(bool enabled, bool shortSummary, bool protocol)
        {
            Enabled = enabled;
            Summarization?.Modify(shortSummary);
            Protocol?.Modify(protocol);
        }

        /// <summary>
        /// Throws InvalidCastException for another settings type. Every field, including a null
        /// key, overwrites the current one before the base part is applied; the sub-features are
        /// copied, not shared with the source.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            var transcribingSettings = (TranscribingFeatureSettings)settings;
            CanEdit = transcribingSettings.CanEdit;
            Summarization = transcribingSettings.Summarization is { } summarization ? new FeatureSettings(summarization.Available, summarization.Enabled) : null;
            Protocol = transcribingSettings.Protocol is { } protocol ? new FeatureSettings(protocol.Available, protocol.Enabled) : null;
            Diarization = transcribingSettings.Diarization is { } diarization ? new FeatureSettings(diarization.Available, diarization.Enabled) : null;
            EncryptionKey = transcribingSettings.EncryptionKey;
            base.SystemModify(settings);
        }

        public static TranscribingFeatureSettings Create(TranscribingFeatureLimit limit, TranscribingFeatureOptions options)
        {
            // All three sub-features are built explicitly here, replacing the constructor's
            // fallbacks, so none of them is null afterwards.
            return new TranscribingFeatureSettings(limit.Available, options.Enabled, limit.CanEdit)
                   {
                       Summarization = new FeatureSettings(limit.SummarizationAvailable, options.SummarizationEnabled),
                       Protocol = new FeatureSettings(limit.ProtocolAvailable, options.ProtocolEnabled),
                       Diarization = new FeatureSettings(limit.DiarizationAvailable, options.DiarizationEnabled),
                       EncryptionKey = options.EncryptionKey
                   };
        }

        public TranscribingFeatureOptions CreateOptions()
        {
            // Argument order follows the options constructor, with protocol before summarization;
            // a null sub-feature yields false, e.g. Protocol null gives ProtocolEnabled false.
            return new TranscribingFeatureOptions(Enabled, Protocol?.Enabled == true, Summarization?.Enabled == true, Diarization?.Enabled == true)
                   {EncryptionKey = EncryptionKey};
        }

        public TranscribingFeatureLimit CreateLimit()
        {
            // The availability of each sub-feature is read the same way, with null counted as not
            // available.
            return new TranscribingFeatureLimit(Available, CanEdit, Summarization?.Available == true, Protocol?.Available == true, Diarization?.Available == true);
        }
    }
}
