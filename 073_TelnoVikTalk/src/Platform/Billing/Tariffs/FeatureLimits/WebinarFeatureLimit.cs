/*
 * Feature limit for webinars. It holds stream, speaker and viewer caps, several on/off switches,
 * cold-email quotas, the allowed event types and a nested presentations limit. Unlike
 * TopicsFeatureLimit or WebhooksFeatureLimit, it does not implement IFeatureLimit<T>. The two
 * short constructors leave every cap at 0, every switch off and EnabledEventTypes at its default.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public class WebinarFeatureLimit : FeatureLimit
    {
        public WebinarFeatureLimit()
        {
        }

        public WebinarFeatureLimit(bool available) : base(available)
        {
        }

        /// <summary>
        /// Arguments come as streams, speakers, viewers, which differs from the property order
        /// below. All three are int, so a positional swap still compiles.
        /// </summary>
        public WebinarFeatureLimit(bool available,
                                   int maxStreamsCount,
                                   int maxSpeakersCount,
                                   int maxViewersPerStream,
                                   bool enabledLandings,
                                   bool enabledApi,
                                   bool enabledColdEmails,
                                   int maxColdEmailsPerTariff,
                                   int additionalColdEmailsPerTariff,
                                   bool enabledPostMailing,
                                   StreamEnabledEventType enabledEventTypes,
                                   PresentationsFeatureLimit presentation)
            : base(available)
        {
            MaxStreamsCount = maxStreamsCount;
            MaxSpeakersCount = maxSpeakersCount;
            MaxViewersPerStream = maxViewersPerStream;
            EnabledLandings = enabledLandings;
            EnabledApi = enabledApi;
            EnabledColdEmails = enabledColdEmails;
            MaxColdEmailsPerTariff = maxColdEmailsPerTariff;
            AdditionalColdEmailsPerTariff = additionalColdEmailsPerTariff;
            EnabledPostMailing = enabledPostMailing;
            EnabledEventTypes = enabledEventTypes;
            // The Presentations initializer has already run, so this overwrites that default;
            // passing null stores null.
            Presentations = presentation;
        }

        public int MaxSpeakersCount { get; set; }

        public int MaxStreamsCount { get; set; }

        public int MaxViewersPerStream { get; set; }

        public bool EnabledLandings { get; set; }

        public bool EnabledApi { get; set; }

        public bool EnabledColdEmails { get; set; }

        public int MaxColdEmailsPerTariff { get; set; }

        public int AdditionalColdEmailsPerTariff { get; set; }

        public bool EnabledPostMailing { get; set; }

        public StreamEnabledEventType EnabledEventTypes { get; set; }

        /// <summary>
        /// The initializer runs for every constructor, so the short constructors still get a
        /// presentations default.
        /// </summary>
        public PresentationsFeatureLimit Presentations { get; set; } = PresentationsFeatureLimit.CreateDefault();

        public static WebinarFeatureLimit CreateDefault()
        {
            return new WebinarFeatureLimit(available : false);
        }
    }
}
