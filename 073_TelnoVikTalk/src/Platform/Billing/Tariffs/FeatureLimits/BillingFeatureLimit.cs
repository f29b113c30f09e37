/*
 * Availability flag for billing in a tariff; CreateDefault returns it enabled, while the
 * parameterless constructor leaves it disabled.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class BillingFeatureLimit : FeatureLimit, IFeatureLimit<BillingFeatureLimit>
{
    public BillingFeatureLimit()
    {
    }

    public BillingFeatureLimit(bool available) : base(available)
    {
    }

    public static BillingFeatureLimit CreateDefault()
    {
        return new BillingFeatureLimit(true);
    }
}
