/*
 * Chat feature settings: availability, the enabled flag, attachment permission and a nested
 * FeatureSettings for messenger integration. The nested object takes Available from the limit and
 * Enabled from the options. Create(limit, options) builds that nested object, and CreateLimit and
 * CreateOptions read its two flags back. Modify updates the top-level flags and forwards the
 * messenger flag to the nested object.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.Chat, ProductType.Vcs)]
    public class ChatFeatureSettings : FeatureSettings, IFeatureSettings<ChatFeatureSettings, ChatFeatureLimit, ChatFeatureOptions>
    {
        [UsedAsBsonConstructor]
        public ChatFeatureSettings()
        {
            // Both constructors substitute NotAvailable for a missing messenger object. Modify,
            // CreateOptions and CreateLimit can then dereference MessengerIntegrationSettings on
            // instances built through them.
            MessengerIntegrationSettings = NotAvailable;
        }

        [JsonConstructor]
        internal ChatFeatureSettings(bool available, bool enabled, bool allowAttachments, FeatureSettings messengerIntegrationSettings = null)
            : base(available, enabled)
        {
            AllowAttachments = allowAttachments;
            MessengerIntegrationSettings = messengerIntegrationSettings ?? NotAvailable;
        }

        public bool AllowAttachments { get; set; }

        [NoFeatureIdentity]
        public FeatureSettings MessengerIntegrationSettings { get; set; }

        public override void SystemModify(FeatureSettings settings)
        {
            // Throws InvalidCastException unless settings is a ChatFeatureSettings. The messenger
            // object is assigned by reference, not cloned, so both instances then share it.
            var chatFeature = (ChatFeatureSettings)settings;

            AllowAttachments = chatFeature.AllowAttachments;
            MessengerIntegrationSettings = chatFeature.MessengerIntegrationSettings;

            base.SystemModify(settings);
        }

        public void Modify(bool enabled, bool allowAttachments, bool messengerIntegrationEnabled)
        {
            Enabled = enabled;
            AllowAttachments = allowAttachments;
            MessengerIntegrationSettings.Modify(messengerIntegrationEnabled);
        }

        public static ChatFeatureSettings CreateDefault()
        {
            // The default is available and enabled with attachments allowed. No messenger object
            // is passed, so it falls back to NotAvailable.
            return new ChatFeatureSettings(true, true, true);
        }

        public static ChatFeatureSettings Create(bool available, bool enabled, bool allowAttachments, FeatureSettings messengerIntegrationSettings = null)
        {
            return new ChatFeatureSettings(available, enabled, allowAttachments, messengerIntegrationSettings);
        }

        public static ChatFeatureSettings Create(ChatFeatureLimit limit, ChatFeatureOptions options)
        {
            return new ChatFeatureSettings(limit.Available, options.Enabled, options.AllowAttachments, new FeatureSettings(limit.MessengerIntegrationAvailable, options.MessengerIntegrationEnabled));
        }

        public ChatFeatureOptions CreateOptions()
        {
            return new ChatFeatureOptions(Enabled, AllowAttachments, MessengerIntegrationSettings.Enabled);
        }

        public ChatFeatureLimit CreateLimit()
        {
            return new ChatFeatureLimit(Available, MessengerIntegrationSettings.Available);
        }
    }
}
