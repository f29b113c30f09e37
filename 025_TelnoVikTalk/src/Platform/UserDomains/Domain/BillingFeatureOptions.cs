/*
 * Options half of the billing feature: the enabled flag and whether online sale is disabled. The
 * default is enabled with online sale allowed, the same values
 * BillingFeatureSettings.CreateDefault uses.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class BillingFeatureOptions : FeatureOptions, IFeatureOptions<BillingFeatureOptions>
    {
        public bool DisableOnlineSale { get; set; }

        public BillingFeatureOptions(bool enabled, bool disableOnlineSale)
            : base(enabled)
        {
            DisableOnlineSale = disableOnlineSale;
        }

        public static BillingFeatureOptions CreateDefault()
        {
            return new BillingFeatureOptions(true, false);
        }
    }
}
