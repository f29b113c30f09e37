/*
 * Availability-only limit for routing, enabled by default. Merging goes through the generic
 * Summarize, which ORs Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class RoutingFeatureLimit : FeatureLimit, IFeatureLimit<RoutingFeatureLimit>
{
    public RoutingFeatureLimit()
    {
    }

    public RoutingFeatureLimit(bool available)
        : base(available)
    {
    }

    public static RoutingFeatureLimit CreateDefault()
    {
        return new RoutingFeatureLimit(true);
    }
}
