/*
 * Holds transcription settings: whether transcripts can be edited, nested summarization settings
 * and an optional encryption key. Modify changes the enabled flag and forwards the summarization
 * switch to the nested settings. SystemModify copies another instance but gives this object its
 * own new summarization object.
 */
using TelnoVik.Talk.Common;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class TranscribingFeatureSettings : FeatureSettings
    {
        public bool CanEdit { get; set; }
        /// <summary>
        /// Passing null for summarization to the constructor also falls back to Active.
        /// </summary>
        public FeatureSettings Summarization { get; set; } = Active;
        public EncryptionKey? EncryptionKey { get; set; }

        internal TranscribingFeatureSettings(bool available, bool enabled, bool canEdit = false, FeatureSettings? summarization = null, EncryptionKey? encryptionKey = null)
            : base(available, enabled)
        {
            CanEdit = canEdit;
            Summarization = summarization ?? Active;
            EncryptionKey = encryptionKey;
        }

        /// <summary>
        /// Not available, not enabled, no editing and no encryption key. Summarization is Active.
        /// </summary>
        public static TranscribingFeatureSettings CreateDefault()
            => Create(available: false, enabled: false, canEdit: false);

        public static TranscribingFeatureSettings Create(bool available, bool enabled, bool canEdit = false, FeatureSettings? summarization = null, EncryptionKey? encryptionKey = null)
            => new(available, enabled, canEdit, summarization, encryptionKey);

        /// <summary>
        /// Changes this object's own summarization settings; a system copy does not share them with
        /// its source.
        /// </summary>
        public void Modify(bool enabled, bool summarization)
        {
            Enabled = enabled;
            // The null-conditional skips the nested call if Summarization was set to null through
            // the public setter.
            Summarization?.Modify(summarization);
        }

        public override void SystemModify(FeatureSettings settings)
        {
            var transcribingSettings = (TranscribingFeatureSettings)settings;
            CanEdit = transcribingSettings.CanEdit;
            // Only Available and Enabled of the source's summarization carry over. Any other state
            // of that object is not copied. Accessing it throws if the source's Summarization is
            // null.
            Summarization = new FeatureSettings(transcribingSettings.Summarization.Available, transcribingSettings.Summarization.Enabled);
            EncryptionKey = transcribingSettings.EncryptionKey;
            base.SystemModify(settings);
        }
    }
}
