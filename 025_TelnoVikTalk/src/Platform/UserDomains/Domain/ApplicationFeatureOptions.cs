/*
 * Options half of the application feature, holding the enabled flag plus the rate-limit settings.
 * ApplicationFeatureSettings copies both in Create and returns them in CreateOptions. The default
 * is enabled with ApplicationRateLimitSettings.Default.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class ApplicationFeatureOptions : FeatureOptions, IFeatureOptions<ApplicationFeatureOptions>
    {
        public ApplicationFeatureOptions(bool enabled, ApplicationRateLimitSettings rateLimit)
            : base(enabled)
        {
            RateLimit = rateLimit;
        }

        public ApplicationRateLimitSettings RateLimit { get; set; }

        public static ApplicationFeatureOptions CreateDefault()
        {
            return new ApplicationFeatureOptions(true, ApplicationRateLimitSettings.Default);
        }
    }
}
