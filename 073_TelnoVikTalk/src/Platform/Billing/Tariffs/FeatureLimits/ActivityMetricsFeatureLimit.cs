/*
 * Availability flag for activity metrics in a tariff; CreateDefault switches it on, while the
 * parameterless constructor leaves it off.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ActivityMetricsFeatureLimit : FeatureLimit, IFeatureLimit<ActivityMetricsFeatureLimit>
{
    public ActivityMetricsFeatureLimit()
    {
    }

    public ActivityMetricsFeatureLimit(bool available) : base(available)
    {
    }

    public static ActivityMetricsFeatureLimit CreateDefault()
    {
        return new ActivityMetricsFeatureLimit(true);
    }
}
