/*
 * Guest access options carry only the Enabled flag, and CreateDefault starts with Enabled false.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class GuestAccessFeatureOptions(bool enabled) : FeatureOptions(enabled), IFeatureOptions<GuestAccessFeatureOptions>
{
    public static GuestAccessFeatureOptions CreateDefault()
    {
        return new GuestAccessFeatureOptions(enabled: false);
    }
}
