/*
 * Options half of the beautification feature, holding only the enabled flag. Its default is
 * enabled, which matches BeautificationFeatureSettings.CreateDefault.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class BeautificationFeatureOptions : FeatureOptions, IFeatureOptions<BeautificationFeatureOptions>
    {
        public BeautificationFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static BeautificationFeatureOptions CreateDefault()
        {
            return new BeautificationFeatureOptions(true);
        }
    }
}
