/*
 * Defines the timer feature as a single on/off switch. Its settings combine availability from a
 * TimerFeatureLimit with the enabled flag from TimerFeatureOptions, and they split back into both
 * through CreateLimit and CreateOptions.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class TimerFeatureOptions : FeatureOptions, IFeatureOptions<TimerFeatureOptions>
    {
        public TimerFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static TimerFeatureOptions CreateDefault()
        {
            return new TimerFeatureOptions(true);
        }
    }

    [FeatureIdentity(FeatureType.Timer, ProductType.Vcs)]
    public class TimerFeatureSettings : FeatureSettings, IFeatureSettings<TimerFeatureSettings, TimerFeatureLimit, TimerFeatureOptions>
    {
        [JsonConstructor]
        internal TimerFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        /// <summary>
        /// The default is both available and enabled, in line with
        /// TimerFeatureOptions.CreateDefault; a round trip through CreateOptions and CreateLimit
        /// gives enabled true and available true.
        /// </summary>
        public static TimerFeatureSettings CreateDefault()
        {
            return new TimerFeatureSettings(true, true);
        }

        public static TimerFeatureSettings Create(TimerFeatureLimit limit, TimerFeatureOptions options)
        {
            return new TimerFeatureSettings(limit.Available, options.Enabled);
        }

        public TimerFeatureOptions CreateOptions()
        {
            return new TimerFeatureOptions(Enabled);
        }

        public TimerFeatureLimit CreateLimit()
        {
            return new TimerFeatureLimit(Available);
        }
    }
}
