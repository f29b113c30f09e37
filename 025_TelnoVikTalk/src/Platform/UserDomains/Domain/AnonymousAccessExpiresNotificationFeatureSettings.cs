/*
 * Holds whether the anonymous-access-expiry notification is available and enabled, and converts
 * that pair to and from its tariff limit and options objects. Availability comes only from the
 * limit and the enabled flag only from the options. CreateLimit and CreateOptions split them back
 * the same way, so Create(settings.CreateLimit(), settings.CreateOptions()) rebuilds the same two
 * flags.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.AnonymousAccessExpiresNotification, ProductType.Vcs)]
    public class AnonymousAccessExpiresNotificationFeatureSettings : FeatureSettings, IFeatureSettings<AnonymousAccessExpiresNotificationFeatureSettings, AnonymousAccessExpiresNotificationFeatureLimit, AnonymousAccessExpiresNotificationFeatureOptions>
    {
        [JsonConstructor]
        internal AnonymousAccessExpiresNotificationFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        /// <summary>
        /// The default is not hard-coded here; it is whatever the limit and options defaults
        /// produce, so changing either of those defaults changes this one too.
        /// </summary>
        public static AnonymousAccessExpiresNotificationFeatureSettings CreateDefault()
        {
            return Create(AnonymousAccessExpiresNotificationFeatureLimit.CreateDefault(), AnonymousAccessExpiresNotificationFeatureOptions.CreateDefault());
        }

        public static AnonymousAccessExpiresNotificationFeatureSettings Create(AnonymousAccessExpiresNotificationFeatureLimit limit, AnonymousAccessExpiresNotificationFeatureOptions options)
        {
            return new AnonymousAccessExpiresNotificationFeatureSettings(limit.Available, options.Enabled);
        }

        public AnonymousAccessExpiresNotificationFeatureLimit CreateLimit()
        {
            return new AnonymousAccessExpiresNotificationFeatureLimit(Available);
        }

        public AnonymousAccessExpiresNotificationFeatureOptions CreateOptions()
        {
            return new AnonymousAccessExpiresNotificationFeatureOptions(Enabled);
        }
    }
}
