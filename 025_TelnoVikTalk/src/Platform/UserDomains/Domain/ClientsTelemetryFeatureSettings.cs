/*
 * Pairs the options and the settings for clients telemetry. Options hold the user's Enabled flag,
 * settings add Available from the tariff limit, and Create, CreateOptions and CreateLimit convert
 * between the three shapes. Defaults differ by side: new options are enabled, and default settings
 * are enabled but not available.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class ClientsTelemetryFeatureOptions
        : FeatureOptions,
          IFeatureOptions<ClientsTelemetryFeatureOptions>
    {
        public ClientsTelemetryFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static ClientsTelemetryFeatureOptions CreateDefault()
        {
            return new ClientsTelemetryFeatureOptions(true);
        }
    }

    [FeatureIdentity(FeatureType.ClientsTelemetry, ProductType.Vcs)]
    public class ClientsTelemetryFeatureSettings : FeatureSettings,
                                                   IFeatureSettings<ClientsTelemetryFeatureSettings,
                                                       ClientsTelemetryFeatureLimit,
                                                       ClientsTelemetryFeatureOptions>
    {
        /// <summary>
        /// Sets nothing itself, so Available and Enabled are left to the base's parameterless
        /// constructor or to later property setters.
        /// </summary>
        public ClientsTelemetryFeatureSettings()
        {
        }

        private ClientsTelemetryFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static ClientsTelemetryFeatureSettings CreateDefault()
        {
            return new ClientsTelemetryFeatureSettings(false, true);
        }

        /// <summary>
        /// Reaches the private constructor directly, for callers that have the two flags but no
        /// limit or options object.
        /// </summary>
        public static ClientsTelemetryFeatureSettings Create(bool available, bool enabled)
        {
            return new ClientsTelemetryFeatureSettings(available, enabled);
        }

        public static ClientsTelemetryFeatureSettings Create(ClientsTelemetryFeatureLimit limit,
                                                             ClientsTelemetryFeatureOptions options)
        {
            return new ClientsTelemetryFeatureSettings(limit.Available, options.Enabled);
        }

        public ClientsTelemetryFeatureOptions CreateOptions()
        {
            return new ClientsTelemetryFeatureOptions(Enabled);
        }

        public ClientsTelemetryFeatureLimit CreateLimit()
        {
            return new ClientsTelemetryFeatureLimit(Available);
        }
    }
}
