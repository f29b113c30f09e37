/*
 * Availability-only limit for onboarding, enabled by default. The generic Summarize overload
 * merges two instances by ORing Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class OnboardingFeatureLimit : FeatureLimit, IFeatureLimit<OnboardingFeatureLimit>
{
    public OnboardingFeatureLimit()
    {
    }

    public OnboardingFeatureLimit(bool available)
        : base(available)
    {
    }

    public static OnboardingFeatureLimit CreateDefault()
    {
        return new OnboardingFeatureLimit(true);
    }
}
