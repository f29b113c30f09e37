/*
 * Beautification feature settings with only the two base flags, available and enabled. The
 * factories build them either from raw flags or from a tariff limit and options, taking Available
 * from the limit and Enabled from the options. CreateLimit and CreateOptions split the pair back
 * out the same way, so the three types round-trip without losing a flag.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.Beautification, ProductType.Vcs)]
    public class BeautificationFeatureSettings : FeatureSettings, IFeatureSettings<BeautificationFeatureSettings, BeautificationFeatureLimit, BeautificationFeatureOptions>
    {
        [JsonConstructor]
        internal BeautificationFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        /// <summary>
        /// The default is both available and enabled.
        /// </summary>
        public static BeautificationFeatureSettings CreateDefault()
        {
            return new BeautificationFeatureSettings(true, true);
        }

        public static BeautificationFeatureSettings Create(bool available, bool enabled)
        {
            return new BeautificationFeatureSettings(available, enabled);
        }

        public static BeautificationFeatureSettings Create(BeautificationFeatureLimit limit, BeautificationFeatureOptions options)
        {
            return new BeautificationFeatureSettings(limit.Available, options.Enabled);
        }

        public BeautificationFeatureOptions CreateOptions()
        {
            return new BeautificationFeatureOptions(Enabled);
        }

        public BeautificationFeatureLimit CreateLimit()
        {
            return new BeautificationFeatureLimit(Available);
        }
    }
}
