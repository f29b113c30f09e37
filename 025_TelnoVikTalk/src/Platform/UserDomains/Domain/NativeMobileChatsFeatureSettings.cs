/*
 * Holds native mobile chats state using only the two base flags. Available comes from a
 * NativeMobileChatsFeatureLimit and Enabled from NativeMobileChatsFeatureOptions. Create(limit,
 * options) joins them, CreateLimit and CreateOptions split them apart, and Create(available,
 * enabled) builds one from plain flags.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.NativeMobileChats, productType: ProductType.Vcs)]
    public class NativeMobileChatsFeatureSettings : FeatureSettings,
                                                    IFeatureSettings<NativeMobileChatsFeatureSettings, NativeMobileChatsFeatureLimit, NativeMobileChatsFeatureOptions>
    {
        [JsonConstructor]
        internal NativeMobileChatsFeatureSettings(bool available, bool enabled) : base(available, enabled)
        {
        }

        /// <summary>
        /// Available but not enabled, so IsActive stays false until Modify(true) or Activate.
        /// </summary>
        public static NativeMobileChatsFeatureSettings CreateDefault()
        {
            return new NativeMobileChatsFeatureSettings(available: true, enabled: false);
        }

        public static NativeMobileChatsFeatureSettings Create(bool available, bool enabled)
        {
            return new NativeMobileChatsFeatureSettings(available, enabled);
        }

        public static NativeMobileChatsFeatureSettings Create(NativeMobileChatsFeatureLimit limit, NativeMobileChatsFeatureOptions options)
        {
            return new NativeMobileChatsFeatureSettings(limit.Available, options.Enabled);
        }

        public NativeMobileChatsFeatureOptions CreateOptions()
        {
            return new NativeMobileChatsFeatureOptions(Enabled);
        }

        public NativeMobileChatsFeatureLimit CreateLimit()
        {
            return new NativeMobileChatsFeatureLimit(Available);
        }
    }
}
