/*
 * Holds the options side of the federations feature: the Enabled flag from FeatureOptions plus a
 * nullable DisabledStatusChangeNotifications value. CreateDefault sets Enabled to true and leaves
 * the notification value null.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class FederationsFeatureOptions(bool enabled) : FeatureOptions(enabled), IFeatureOptions<FederationsFeatureOptions>
{
    public FederationsFeatureOptions(bool enabled, bool? disabledStatusChangeNotifications) : this(enabled)
    {
        DisabledStatusChangeNotifications = disabledStatusChangeNotifications;
    }

    public bool? DisabledStatusChangeNotifications { get; set; }

    public static FederationsFeatureOptions CreateDefault()
    {
        return new FederationsFeatureOptions(enabled: true);
    }
}
