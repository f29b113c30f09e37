/*
 * Options for the service menu feature, holding only the inherited Enabled flag, which
 * CreateDefault sets to true.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class ServiceMenuFeatureOptions : FeatureOptions, IFeatureOptions<ServiceMenuFeatureOptions>
    {
        public ServiceMenuFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static ServiceMenuFeatureOptions CreateDefault()
        {
            return new ServiceMenuFeatureOptions(true);
        }
    }
}
