/*
 * Availability-only limit for native mobile chats, enabled by default via CreateDefault. Two
 * instances merge through the generic Summarize, which ORs Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class NativeMobileChatsFeatureLimit : FeatureLimit, IFeatureLimit<NativeMobileChatsFeatureLimit>
{
    public NativeMobileChatsFeatureLimit()
    {
    }

    public NativeMobileChatsFeatureLimit(bool available)
        : base(available)
    {
    }

    public static NativeMobileChatsFeatureLimit CreateDefault()
    {
        return new NativeMobileChatsFeatureLimit(true);
    }
}
