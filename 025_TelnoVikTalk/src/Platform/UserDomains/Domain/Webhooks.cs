/*
 * Defines the webhooks feature in two shapes: options carry only the enabled flag, and settings
 * add availability and a webhook count. Settings are assembled from a limit plus options and split
 * back with CreateLimit and CreateOptions. SystemModify copies the count from another settings
 * object before the base update runs.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class WebhooksFeatureOptions : FeatureOptions, IFeatureOptions<WebhooksFeatureOptions>
    {
        public WebhooksFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static WebhooksFeatureOptions CreateDefault()
        {
            return new WebhooksFeatureOptions(false);
        }
    }

    [FeatureIdentity(FeatureType.Webhooks, ProductType.Vcs)]
    public class WebhooksFeatureSettings : FeatureSettings, IFeatureSettings<WebhooksFeatureSettings, WebhooksFeatureLimit, WebhooksFeatureOptions>
    {
        /// <summary>
        /// Fallback count used when Create gets no count, and by CreateDefault.
        /// </summary>
        const int DefaultWebhooksCount = 5;

        [JsonConstructor]
        internal WebhooksFeatureSettings(bool available, bool enabled, int webhooksCount)
            : base(available, enabled)
        {
            WebhooksCount = webhooksCount;
        }

        public int WebhooksCount { get; set; }

        public static WebhooksFeatureSettings Create(bool available, bool enabled, int? webhooksCount = null)
        {
            return new WebhooksFeatureSettings(available, enabled, webhooksCount ?? DefaultWebhooksCount);
        }

        /// <summary>
        /// Takes the count from limit.WebhooksCount.Limit. CreateLimit rebuilds a limit from that
        /// number through NumberLimit.FromNumber.
        /// </summary>
        public static WebhooksFeatureSettings Create(WebhooksFeatureLimit limit, WebhooksFeatureOptions options)
        {
            return new WebhooksFeatureSettings(limit.Available, options.Enabled, limit.WebhooksCount.Limit);
        }

        public static WebhooksFeatureSettings CreateDefault()
        {
            return Create(available: false, enabled: false, webhooksCount: DefaultWebhooksCount);
        }

        /// <summary>
        /// The argument must be a WebhooksFeatureSettings. Any other FeatureSettings subtype makes
        /// the cast throw InvalidCastException before anything is changed.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            var webhooksSettings = (WebhooksFeatureSettings)settings;
            WebhooksCount = webhooksSettings.WebhooksCount;
            base.SystemModify(settings);
        }

        /// <summary>
        /// Options carry only Enabled, so availability and count drop out here and come back
        /// through CreateLimit.
        /// </summary>
        public WebhooksFeatureOptions CreateOptions()
        {
            return new WebhooksFeatureOptions(Enabled);
        }

        public WebhooksFeatureLimit CreateLimit()
        {
            return new WebhooksFeatureLimit(Available, NumberLimit.FromNumber(WebhooksCount));
        }
    }
}
