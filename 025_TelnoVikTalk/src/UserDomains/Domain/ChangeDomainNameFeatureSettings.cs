/*
 * Domain renaming flags plus a cap on domain addresses, which is five unless changed. The default
 * is available and enabled.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class ChangeDomainNameFeatureSettings : FeatureSettings
{
    public int MaxDomainAddresses { get; set; } = 5;

    internal ChangeDomainNameFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public static ChangeDomainNameFeatureSettings CreateDefault()
        => new(true, true);

    public static ChangeDomainNameFeatureSettings Create(bool available, bool enabled)
        => new(available, enabled);
}
