/*
 * Holds options for native mobile conferencing: Enabled plus NoiseSuppressionEnabled, an init-only
 * property that can be set only during construction or in an object initializer. CreateDefault
 * turns both off.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class NativeMobileConferencingFeatureOptions(bool enabled, bool noiseSuppressionEnabled)
    : FeatureOptions(enabled), IFeatureOptions<NativeMobileConferencingFeatureOptions>
{
    public bool NoiseSuppressionEnabled { get; init; } = noiseSuppressionEnabled;

    public static NativeMobileConferencingFeatureOptions CreateDefault()
    {
        return new NativeMobileConferencingFeatureOptions(enabled: false, noiseSuppressionEnabled: false);
    }
}
