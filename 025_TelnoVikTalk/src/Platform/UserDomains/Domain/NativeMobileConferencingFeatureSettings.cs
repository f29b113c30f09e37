/*
 * Holds native mobile conferencing state. Available comes from a
 * NativeMobileConferencingFeatureLimit, and Enabled and NoiseSuppressionEnabled come from
 * NativeMobileConferencingFeatureOptions. Create(limit, options) joins them. CreateOptions returns
 * Enabled with the noise suppression flag, and CreateLimit returns only Available. SystemModify is
 * not overridden, so it copies only the base flags and leaves NoiseSuppressionEnabled as it was.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.NativeMobileConferencing, productType: ProductType.Vcs)]
    public class NativeMobileConferencingFeatureSettings : FeatureSettings, IFeatureSettings<NativeMobileConferencingFeatureSettings,
                                                               NativeMobileConferencingFeatureLimit,
                                                               NativeMobileConferencingFeatureOptions>
    {
        [JsonConstructor]
        internal NativeMobileConferencingFeatureSettings(bool available, bool enabled, bool noiseSuppressionEnabled) : base(available, enabled)
        {
            NoiseSuppressionEnabled = noiseSuppressionEnabled;
        }

        /// <summary>
        /// Init-only, so it cannot change after construction or an object initializer; flipping it
        /// needs a new settings object.
        /// </summary>
        public bool NoiseSuppressionEnabled { get; init; }

        public static NativeMobileConferencingFeatureSettings CreateDefault()
        {
            // Available and enabled with noise suppression off, so the feature starts active.
            return new NativeMobileConferencingFeatureSettings(available: true, enabled: true, noiseSuppressionEnabled: false);
        }

        /// <summary>
        /// noiseSuppressionEnabled defaults to false when left out.
        /// </summary>
        public static NativeMobileConferencingFeatureSettings Create(bool available, bool enabled, bool noiseSuppressionEnabled = false)
        {
            return new NativeMobileConferencingFeatureSettings(available, enabled, noiseSuppressionEnabled);
        }

        public static NativeMobileConferencingFeatureSettings Create(NativeMobileConferencingFeatureLimit limit,
                                                                     NativeMobileConferencingFeatureOptions options)
        {
            return new NativeMobileConferencingFeatureSettings(limit.Available, options.Enabled, options.NoiseSuppressionEnabled);
        }

        public NativeMobileConferencingFeatureOptions CreateOptions()
        {
            return new NativeMobileConferencingFeatureOptions(Enabled, NoiseSuppressionEnabled);
        }

        public NativeMobileConferencingFeatureLimit CreateLimit()
        {
            return new NativeMobileConferencingFeatureLimit(Available);
        }
    }
}
