/*
 * Availability flag for domain reports; CreateDefault returns it enabled, while the parameterless
 * constructor leaves it disabled.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class DomainReportFeatureLimit : FeatureLimit, IFeatureLimit<DomainReportFeatureLimit>
{
    public DomainReportFeatureLimit()
    {
    }

    public DomainReportFeatureLimit(bool available) : base(available)
    {
    }

    public static DomainReportFeatureLimit CreateDefault()
    {
        return new DomainReportFeatureLimit(true);
    }
}
