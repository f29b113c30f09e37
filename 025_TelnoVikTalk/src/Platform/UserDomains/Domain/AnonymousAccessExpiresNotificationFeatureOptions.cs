/*
 * Options for the anonymous-access-expiry notification feature; unlike the other option defaults
 * here, it starts disabled, with enabled set to false.
 */
using TelnoVik.Talk.Platform.UserDomains.Extensions;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class AnonymousAccessExpiresNotificationFeatureOptions : FeatureOptions, IFeatureOptions<AnonymousAccessExpiresNotificationFeatureOptions>
{
    public AnonymousAccessExpiresNotificationFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    public static AnonymousAccessExpiresNotificationFeatureOptions CreateDefault() => new AnonymousAccessExpiresNotificationFeatureOptions(false);
}
