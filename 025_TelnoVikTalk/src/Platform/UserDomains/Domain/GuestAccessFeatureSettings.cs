/*
 * Holds guest access state using only the two base flags. Available comes from a
 * GuestAccessFeatureLimit and Enabled from GuestAccessFeatureOptions. Create(limit, options) joins
 * them and CreateLimit and CreateOptions split them apart again. Because the constructor is
 * private, outside code builds instances only through the Create methods or CreateDefault.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.GuestAccess, productType: ProductType.Vcs)]
    public class GuestAccessFeatureSettings : FeatureSettings,
                                              IFeatureSettings<GuestAccessFeatureSettings, GuestAccessFeatureLimit, GuestAccessFeatureOptions>
    {
        [JsonConstructor]
        private GuestAccessFeatureSettings(bool available, bool enabled) : base(available, enabled)
        {
        }

        /// <summary>
        /// Available is false and Enabled is true, so IsActive is false.
        /// </summary>
        public static GuestAccessFeatureSettings CreateDefault()
        {
            return new GuestAccessFeatureSettings(available: false, enabled: true);
        }

        public static GuestAccessFeatureSettings Create(GuestAccessFeatureLimit limit, GuestAccessFeatureOptions options)
        {
            return new GuestAccessFeatureSettings(limit.Available, options.Enabled);
        }

        public static GuestAccessFeatureSettings Create(bool available, bool enabled)
        {
            return new GuestAccessFeatureSettings(available, enabled);
        }

        public GuestAccessFeatureOptions CreateOptions()
        {
            return new GuestAccessFeatureOptions(Enabled);
        }

        public GuestAccessFeatureLimit CreateLimit()
        {
            return new GuestAccessFeatureLimit(Available);
        }
    }
}
