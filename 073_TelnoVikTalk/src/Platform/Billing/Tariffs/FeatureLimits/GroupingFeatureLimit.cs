/*
 * Availability-only limit, off by default. It is sealed and, unlike most types here, does not
 * implement IFeatureLimit.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public sealed class GroupingFeatureLimit : FeatureLimit
{
    public GroupingFeatureLimit()
    {
    }

    public GroupingFeatureLimit(bool available)
        : base(available)
    {
    }

    public static GroupingFeatureLimit CreateDefault()
    {
        return new GroupingFeatureLimit(false);
    }
}
