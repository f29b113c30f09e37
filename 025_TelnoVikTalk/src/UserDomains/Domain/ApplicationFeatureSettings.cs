/*
 * Holds an application feature's availability and enabled flags plus its rate limit. The factory
 * default is available and enabled with the shared default limit. SystemModify takes the rate
 * limit from another instance, or the default when that is null, and then hands the rest to the
 * base class.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class ApplicationFeatureSettings : FeatureSettings
{
    public ApplicationFeatureSettings()
    {
    }

    private ApplicationFeatureSettings(bool available, bool enabled, ApplicationRateLimitSettings rateLimit)
        : base(available, enabled)
    {
        RateLimit = rateLimit;
    }

    public ApplicationRateLimitSettings RateLimit { get; private set; } = null!;

    public static ApplicationFeatureSettings CreateDefault()
        => new(
            true,
            true,
            ApplicationRateLimitSettings.Default);

    public static ApplicationFeatureSettings Create(bool available, bool enabled, ApplicationRateLimitSettings applicationRateLimit)
        => new(available, enabled, applicationRateLimit);

    public override void SystemModify(FeatureSettings settings)
    {
        // The argument must be an ApplicationFeatureSettings; any other subtype throws
        // InvalidCastException here.
        var applicationFeatureSettings = (ApplicationFeatureSettings)settings;
        RateLimit = applicationFeatureSettings.RateLimit ?? ApplicationRateLimitSettings.Default;
        base.SystemModify(settings);
    }
}
