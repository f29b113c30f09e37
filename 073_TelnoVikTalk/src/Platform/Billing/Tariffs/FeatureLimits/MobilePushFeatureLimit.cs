/*
 * Availability-only limit for mobile push, disabled by default. The generic Summarize overload
 * merges two instances by ORing Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class MobilePushFeatureLimit : FeatureLimit, IFeatureLimit<MobilePushFeatureLimit>
{
    public MobilePushFeatureLimit()
    {
    }

    public MobilePushFeatureLimit(bool available)
        : base(available)
    {
    }

    public static MobilePushFeatureLimit CreateDefault()
    {
        return new MobilePushFeatureLimit(false);
    }
}
