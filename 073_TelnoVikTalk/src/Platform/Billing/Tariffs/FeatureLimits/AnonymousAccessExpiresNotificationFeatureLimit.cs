/*
 * Feature limit for notifications when anonymous access expires. The availability flag goes to the
 * base constructor, and the default instance has the feature turned on.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public class AnonymousAccessExpiresNotificationFeatureLimit : FeatureLimit, IFeatureLimit<AnonymousAccessExpiresNotificationFeatureLimit>
    {
        public AnonymousAccessExpiresNotificationFeatureLimit(bool available)
            : base(available)
        {
        }

        public static AnonymousAccessExpiresNotificationFeatureLimit CreateDefault()
        {
            // Defaults to available, unlike the desktop and users-groups limits, which default to
            // off.
            return new AnonymousAccessExpiresNotificationFeatureLimit(true);
        }
    }
}
