/*
 * Availability-only limit with no constructors of its own. CreateDefault sets Available to false
 * through an object initializer.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ServiceMenuFeatureLimit : FeatureLimit, IFeatureLimit<ServiceMenuFeatureLimit>
{
    public static ServiceMenuFeatureLimit CreateDefault()
    {
        return new ServiceMenuFeatureLimit
        {
            Available = false
        };
    }
}
