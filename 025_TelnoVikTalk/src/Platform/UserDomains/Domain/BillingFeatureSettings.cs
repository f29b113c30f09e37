/*
 * Billing feature settings: availability, the enabled flag and the DisableOnlineSale switch.
 * Create takes Available from the tariff limit and takes Enabled and DisableOnlineSale from the
 * options. CreateOptions returns the last two and CreateLimit returns only availability, so
 * DisableOnlineSale travels on the options side.
 */
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.Billing, ProductType.Vcs)]
    public class BillingFeatureSettings : FeatureSettings, IFeatureSettings<BillingFeatureSettings, BillingFeatureLimit, BillingFeatureOptions>
    {
        /// <summary>
        /// The constructor is public, so settings can also be built directly without going through
        /// a limit and options.
        /// </summary>
        public BillingFeatureSettings(bool available, bool enabled, bool disableOnlineSale)
            : base(available, enabled)
        {
            DisableOnlineSale = disableOnlineSale;
        }

        public bool DisableOnlineSale { get; set; }

        /// <summary>
        /// The default is available and enabled, with online sale not disabled.
        /// </summary>
        public static BillingFeatureSettings CreateDefault()
        {
            return new BillingFeatureSettings(true, true, false);
        }

        public static BillingFeatureSettings Create(BillingFeatureLimit limit, BillingFeatureOptions options)
        {
            return new BillingFeatureSettings(limit.Available, options.Enabled, options.DisableOnlineSale);
        }

        public BillingFeatureOptions CreateOptions()
        {
            return new BillingFeatureOptions(Enabled, DisableOnlineSale);
        }

        public BillingFeatureLimit CreateLimit()
        {
            return new BillingFeatureLimit(Available);
        }
    }
}
