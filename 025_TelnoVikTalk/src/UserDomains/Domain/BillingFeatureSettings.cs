/*
 * Billing feature flags with no extra data. The default is available and enabled, and code outside
 * the assembly builds it only through the two factories.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class BillingFeatureSettings : FeatureSettings
{
    internal BillingFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public static BillingFeatureSettings CreateDefault()
        => new(true, true);

    public static BillingFeatureSettings Create(bool available, bool enabled)
        => new(available, enabled);
}
