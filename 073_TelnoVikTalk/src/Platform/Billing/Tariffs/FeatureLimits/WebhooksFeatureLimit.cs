/*
 * Feature limit for webhooks with a NumberLimit count. It has no parameterless constructor, so
 * every instance needs both values.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public class WebhooksFeatureLimit : FeatureLimit, IFeatureLimit<WebhooksFeatureLimit>
    {
        private const int DefaultWebhooksCount = 5;

        public WebhooksFeatureLimit(bool available, Domain.NumberLimit webhooksCount)
            : base(available)
        {
            WebhooksCount = webhooksCount;
        }

        public Domain.NumberLimit WebhooksCount { get; set; }

        public static WebhooksFeatureLimit CreateDefault()
        {
            // FromNumber(5) gives a limited count of 5, not Unlimited.
            return new WebhooksFeatureLimit(false, Domain.NumberLimit.FromNumber(DefaultWebhooksCount));
        }
    }
}
