/*
 * Availability-only limit for surveys, disabled by default. The generic Summarize overload merges
 * two instances by ORing Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class SurveysFeatureLimit : FeatureLimit, IFeatureLimit<SurveysFeatureLimit>
{
    public SurveysFeatureLimit()
    {
    }

    public SurveysFeatureLimit(bool available)
        : base(available)
    {
    }

    public static SurveysFeatureLimit CreateDefault()
    {
        return new SurveysFeatureLimit(false);
    }
}
