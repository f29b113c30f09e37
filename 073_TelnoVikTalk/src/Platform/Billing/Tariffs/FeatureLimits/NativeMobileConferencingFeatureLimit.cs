/*
 * Availability-only limit for native mobile conferencing, enabled by default via CreateDefault.
 * Two instances merge through the generic Summarize overload, which ORs Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class NativeMobileConferencingFeatureLimit : FeatureLimit, IFeatureLimit<NativeMobileConferencingFeatureLimit>
{
    public NativeMobileConferencingFeatureLimit()
    {
    }

    public NativeMobileConferencingFeatureLimit(bool available)
        : base(available)
    {
    }

    public static NativeMobileConferencingFeatureLimit CreateDefault()
    {
        return new NativeMobileConferencingFeatureLimit(true);
    }
}
