/*
 * Availability flag for beautification in a tariff; CreateDefault returns it enabled, and the
 * parameterless constructor leaves it disabled.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class BeautificationFeatureLimit : FeatureLimit, IFeatureLimit<BeautificationFeatureLimit>
{
    public BeautificationFeatureLimit()
    {
    }

    public BeautificationFeatureLimit(bool available) : base(available)
    {
    }

    public static BeautificationFeatureLimit CreateDefault()
    {
        return new BeautificationFeatureLimit(true);
    }
}
