/*
 * Options for native mobile chats hold only Enabled, which CreateDefault sets to false.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class NativeMobileChatsFeatureOptions(bool enabled) : FeatureOptions(enabled), IFeatureOptions<NativeMobileChatsFeatureOptions>
{
    public static NativeMobileChatsFeatureOptions CreateDefault()
    {
        return new NativeMobileChatsFeatureOptions(enabled: false);
    }
}
