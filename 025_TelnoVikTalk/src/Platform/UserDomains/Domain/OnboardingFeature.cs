/*
 * Defines the onboarding feature's options, which carry only Enabled, and its settings. The
 * settings pair Available from an OnboardingFeatureLimit with Enabled from
 * OnboardingFeatureOptions, and split them back out through CreateLimit and CreateOptions.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class OnboardingFeatureOptions : FeatureOptions, IFeatureOptions<OnboardingFeatureOptions>
    {
        public OnboardingFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static OnboardingFeatureOptions CreateDefault()
        {
            return new OnboardingFeatureOptions(true);
        }
    }

    [FeatureIdentity(FeatureType.Onboarding, ProductType.Vcs)]
    public class OnboardingFeatureSettings : FeatureSettings, IFeatureSettings<OnboardingFeatureSettings, OnboardingFeatureLimit, OnboardingFeatureOptions>
    {
        /// <summary>
        /// This class has no [JsonConstructor], so this public parameterless constructor is the one
        /// System.Text.Json can use. It leaves both flags to the base class's parameterless
        /// constructor.
        /// </summary>
        public OnboardingFeatureSettings()
        {
        }

        /// <summary>
        /// Private, so instances with chosen flags come only from CreateDefault and the two Create
        /// overloads.
        /// </summary>
        private OnboardingFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static OnboardingFeatureSettings CreateDefault()
        {
            // Available and enabled by default.
            return new OnboardingFeatureSettings(true, true);
        }

        public static OnboardingFeatureSettings Create(bool available, bool enabled)
        {
            return new OnboardingFeatureSettings(available, enabled);
        }

        public static OnboardingFeatureSettings Create(OnboardingFeatureLimit limit, OnboardingFeatureOptions options)
        {
            return new OnboardingFeatureSettings(limit.Available, options.Enabled);
        }

        public OnboardingFeatureOptions CreateOptions()
        {
            return new OnboardingFeatureOptions(Enabled);
        }

        public OnboardingFeatureLimit CreateLimit()
        {
            return new OnboardingFeatureLimit(Available);
        }
    }
}
