/*
 * Holds mobile push state. Available comes from a MobilePushFeatureLimit, and Enabled,
 * SubscriptionLimit and SendLimit come from MobilePushFeatureOptions. Create(limit, options) joins
 * them. CreateOptions carries both limits back to the options side, while CreateLimit carries only
 * Available.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [NoFeatureIdentity]
    public class MobilePushFeatureSettings : FeatureSettings, IFeatureSettings<MobilePushFeatureSettings, MobilePushFeatureLimit, MobilePushFeatureOptions>
    {
        /// <summary>
        /// Leaves both flags false and both limits null.
        /// </summary>
        public MobilePushFeatureSettings() {}

        public MobilePushFeatureSettings(bool available, bool enabled, int? subscriptionLimit = null, int? sendLimit = null) : base(available, enabled)
        {
            SubscriptionLimit = subscriptionLimit;
            SendLimit = sendLimit;
        }

        public int? SubscriptionLimit { get; private set; }
        public int? SendLimit { get; private set; }

        /// <summary>
        /// Neither available nor enabled, and without limits.
        /// </summary>
        public static MobilePushFeatureSettings CreateDefault()
        {
            return new MobilePushFeatureSettings(available: false, enabled: false, subscriptionLimit: null, sendLimit: null);
        }

        /// <summary>
        /// Sets only the two flags and leaves both limits null.
        /// </summary>
        public static MobilePushFeatureSettings Create(bool available, bool enabled)
        {
            return new MobilePushFeatureSettings(available, enabled, subscriptionLimit: null, sendLimit: null);
        }

        public static MobilePushFeatureSettings Create(MobilePushFeatureLimit limit, MobilePushFeatureOptions options)
        {
            return new MobilePushFeatureSettings(limit.Available, options.Enabled, options.SubscriptionLimit, options.SendLimit);
        }

        public MobilePushFeatureOptions CreateOptions()
        {
            return new MobilePushFeatureOptions(Enabled, SubscriptionLimit, SendLimit);
        }

        public MobilePushFeatureLimit CreateLimit()
        {
            return new MobilePushFeatureLimit(Available);
        }
    }
}
