/*
 * Availability flag for applications in a tariff; CreateDefault returns it enabled, and the
 * parameterless constructor leaves it disabled.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ApplicationsFeatureLimit : FeatureLimit, IFeatureLimit<ApplicationsFeatureLimit>
{
    public ApplicationsFeatureLimit()
    {
    }

    public ApplicationsFeatureLimit(bool available) : base(available)
    {
    }

    public static ApplicationsFeatureLimit CreateDefault()
    {
        return new ApplicationsFeatureLimit(true);
    }
}
