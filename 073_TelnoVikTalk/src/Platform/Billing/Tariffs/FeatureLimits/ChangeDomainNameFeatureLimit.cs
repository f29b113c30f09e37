/*
 * Availability flag for changing the domain name; CreateDefault returns it enabled, and the
 * parameterless constructor leaves it disabled.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ChangeDomainNameFeatureLimit : FeatureLimit, IFeatureLimit<ChangeDomainNameFeatureLimit>
{
    public ChangeDomainNameFeatureLimit()
    {
    }

    public ChangeDomainNameFeatureLimit(bool available) : base(available)
    {
    }

    public static ChangeDomainNameFeatureLimit CreateDefault()
    {
        return new ChangeDomainNameFeatureLimit(true);
    }
}
