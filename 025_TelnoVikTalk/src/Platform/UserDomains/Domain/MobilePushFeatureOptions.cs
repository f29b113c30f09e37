/*
 * Holds mobile push options: Enabled plus nullable subscription and send limits. The limits have
 * private setters, so they are fixed after construction. CreateDefault gives Enabled false with
 * both limits null.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class MobilePushFeatureOptions(bool enabled, int? subscriptionLimit, int? sendLimit) : FeatureOptions(enabled), IFeatureOptions<MobilePushFeatureOptions>
{
    public int? SubscriptionLimit { get; private set; } = subscriptionLimit;
    public int? SendLimit { get; private set; } = sendLimit;

    public static MobilePushFeatureOptions CreateDefault()
    {
        return new MobilePushFeatureOptions(enabled: false, subscriptionLimit: null, sendLimit: null);
    }
}
