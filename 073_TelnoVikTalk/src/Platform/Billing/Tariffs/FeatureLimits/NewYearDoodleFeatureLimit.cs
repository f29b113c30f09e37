/*
 * Availability-only limit, enabled by default. Like GroupingFeatureLimit, it does not implement
 * IFeatureLimit.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class NewYearDoodleFeatureLimit : FeatureLimit
{
    public NewYearDoodleFeatureLimit()
    {
    }

    public NewYearDoodleFeatureLimit(bool available)
        : base(available)
    {
    }

    public static NewYearDoodleFeatureLimit CreateDefault()
    {
        return new NewYearDoodleFeatureLimit(true);
    }
}
