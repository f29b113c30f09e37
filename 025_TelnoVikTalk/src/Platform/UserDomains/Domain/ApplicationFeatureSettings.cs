/*
 * Application feature settings that join tariff availability with the enabled flag and a
 * rate-limit setting. Create(limit, options) takes Available from the limit and takes Enabled and
 * RateLimit from the options. CreateLimit and CreateOptions split them back, and the limit carries
 * only availability. SystemModify copies the rate limit from another instance before handing the
 * rest to the base class.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.Applications, ProductType.Vcs)]
    public class ApplicationFeatureSettings : FeatureSettings, IFeatureSettings<ApplicationFeatureSettings, ApplicationsFeatureLimit, ApplicationFeatureOptions>
    {
        /// <summary>
        /// Leaves RateLimit null. When SystemModify copies from an instance built this way, it
        /// substitutes ApplicationRateLimitSettings.Default for that null.
        /// </summary>
        public ApplicationFeatureSettings()
        {
        }

        [JsonConstructor]
        private ApplicationFeatureSettings(bool available, bool enabled, ApplicationRateLimitSettings rateLimit)
            : base(available, enabled)
        {
            RateLimit = rateLimit;
        }

        public ApplicationRateLimitSettings RateLimit { get; private set; }

        public static ApplicationFeatureSettings CreateDefault()
        {
            return new ApplicationFeatureSettings(true, true, ApplicationRateLimitSettings.Default);
        }

        public static ApplicationFeatureSettings Create(bool available, bool enabled, ApplicationRateLimitSettings applicationRateLimit)
        {
            return new ApplicationFeatureSettings(available, enabled, applicationRateLimit);
        }

        public override void SystemModify(FeatureSettings settings)
        {
            // The cast throws InvalidCastException unless settings is an
            // ApplicationFeatureSettings, so callers must pass an instance of the same feature
            // type.
            var applicationFeature = (ApplicationFeatureSettings)settings;
            RateLimit = applicationFeature.RateLimit ?? ApplicationRateLimitSettings.Default;

            base.SystemModify(settings);
        }

        public static ApplicationFeatureSettings Create(ApplicationsFeatureLimit limit, ApplicationFeatureOptions options)
        {
            return new ApplicationFeatureSettings(limit.Available, options.Enabled, options.RateLimit);
        }

        public ApplicationFeatureOptions CreateOptions()
        {
            return new ApplicationFeatureOptions(Enabled, RateLimit);
        }

        public ApplicationsFeatureLimit CreateLimit()
        {
            return new ApplicationsFeatureLimit(Available);
        }
    }
}
