/*
 * Availability-only limit for guest access, disabled by default. Summarize on it resolves to the
 * generic overload, which ORs Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class GuestAccessFeatureLimit : FeatureLimit, IFeatureLimit<GuestAccessFeatureLimit>
{
    public GuestAccessFeatureLimit()
    {
    }

    public GuestAccessFeatureLimit(bool available)
        : base(available)
    {
    }

    public static GuestAccessFeatureLimit CreateDefault()
    {
        return new GuestAccessFeatureLimit(false);
    }
}
