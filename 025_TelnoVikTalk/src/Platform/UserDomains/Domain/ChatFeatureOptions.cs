/*
 * Options half of the chat feature: the enabled flag, whether attachments are allowed and whether
 * messenger integration is enabled. ChatFeatureSettings stores the messenger flag in a nested
 * FeatureSettings rather than a bool. The default turns all three on.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class ChatFeatureOptions : FeatureOptions, IFeatureOptions<ChatFeatureOptions>
    {
        public ChatFeatureOptions(
            bool enabled,
            bool allowAttachments,
            bool messengerIntegrationEnabled)
            : base(enabled)
        {
            AllowAttachments = allowAttachments;
            MessengerIntegrationEnabled = messengerIntegrationEnabled;
        }

        public bool AllowAttachments { get; set; }

        public bool MessengerIntegrationEnabled { get; set; }

        public static ChatFeatureOptions CreateDefault()
        {
            return new ChatFeatureOptions(true, true, true);
        }
    }
}
