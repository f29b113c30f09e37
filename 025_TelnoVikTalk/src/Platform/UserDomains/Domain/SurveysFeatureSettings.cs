/*
 * Defines the surveys feature as a single on/off switch. Create(limit, options) takes availability
 * from the limit and enabled from the options, and CreateLimit and CreateOptions split a settings
 * object back into those two parts.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class SurveysFeatureOptions : FeatureOptions, IFeatureOptions<SurveysFeatureOptions>
    {
        public SurveysFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static SurveysFeatureOptions CreateDefault()
        {
            return new SurveysFeatureOptions(false);
        }
    }

    [FeatureIdentity(FeatureType.Surveys, ProductType.Vcs)]
    public class SurveysFeatureSettings : FeatureSettings, IFeatureSettings<SurveysFeatureSettings, SurveysFeatureLimit, SurveysFeatureOptions>
    {
        /// <summary>
        /// Private, so code outside this class gets instances from Create or CreateDefault; the
        /// attribute marks it for JSON deserialization.
        /// </summary>
        [JsonConstructor]
        private SurveysFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static SurveysFeatureSettings Create(bool available, bool enabled)
        {
            return new SurveysFeatureSettings(available, enabled);
        }

        /// <summary>
        /// Defaults to not available but enabled, whereas SurveysFeatureOptions.CreateDefault is
        /// disabled, so CreateDefault().CreateOptions() yields enabled true.
        /// </summary>
        public static SurveysFeatureSettings CreateDefault()
        {
            return new SurveysFeatureSettings(false, true);
        }

        public static SurveysFeatureSettings Create(SurveysFeatureLimit limit, SurveysFeatureOptions options)
        {
            return new SurveysFeatureSettings(limit.Available, options.Enabled);
        }

        public SurveysFeatureOptions CreateOptions()
        {
            return new SurveysFeatureOptions(Enabled);
        }

        public SurveysFeatureLimit CreateLimit()
        {
            return new SurveysFeatureLimit(Available);
        }
    }
}
