/*
 * Defines the webinar feature. Options hold the enabled flag, cold-email client data and nested
 * presentation options. Settings hold the tariff limits for speakers, streams, viewers, landings,
 * API, mailings and event types. Create copies those limits from a WebinarFeatureLimit and the
 * user choices from options, and CreateLimit and CreateOptions split a settings object back into
 * the two. Presentation settings travel as a nested PresentationsFeatureSettings built by its own
 * Create.
 */
using System;
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class WebinarFeatureOptions : FeatureOptions
    {
        public ColdEmailsClientData ColdEmailsClientData { get; set; }
        public PresentationsFeatureOptions Presentations { get; set; }

        public WebinarFeatureOptions(bool enabled, ColdEmailsClientData coldEmailsClientData, PresentationsFeatureOptions presentations)
            : base(enabled)
        {
            ColdEmailsClientData = coldEmailsClientData;
            Presentations = presentations;
        }

        /// <summary>
        /// Default options are disabled, with no cold-email client data but with default
        /// presentation options.
        /// </summary>
        public static WebinarFeatureOptions CreateDefault()
        {
            return new WebinarFeatureOptions(false, null, PresentationsFeatureOptions.CreateDefault());
        }
    }

    public class WebinarFeatureSettings : FeatureSettings
    {
        public int MaxSpeakersCount { get; set; }
        public int MaxStreamsCount { get; set; }
        public int MaxViewersPerStream { get; set; }
        public bool EnabledLandings { get; set; }
        public bool EnabledApi { get; set; }
        public bool EnabledColdEmails { get; set; }
        public int MaxColdEmailsPerTariff { get; set; }
        public int AdditionalColdEmailsPerTariff { get; set; }
        /// <summary>
        /// Neither Create nor CreateLimit touches the tariff dates, so they stay at
        /// DateTime.MinValue unless assigned directly.
        /// </summary>
        public DateTime StartTariffDate { get; set; }
        public DateTime EndTariffDate { get; set; }
        public ColdEmailsClientData ColdEmailsClientData { get; set; }
        public bool EnabledPostMailing { get; set; }
        public EventType EventType { get; set; }

        /// <summary>
        /// Starts from PresentationsFeatureSettings.CreateDefault, so objects built without Create
        /// still have a presentations value.
        /// </summary>
        [FeatureIdentity(FeatureType.Presentations, ProductType.Webinar)]
        public PresentationsFeatureSettings Presentations { get; set; } = PresentationsFeatureSettings.CreateDefault();

        /// <summary>
        /// Leaves EventType unassigned and all counts at zero.
        /// </summary>
        public WebinarFeatureSettings()
        {
        }

        [JsonConstructor]
        public WebinarFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        /// <summary>
        /// Everything except ColdEmailsClientData and the enabled flag comes from the limit.
        /// EventType is rebuilt from limit.EnabledEventTypes. Presentations replaces the default
        /// with one merged from the nested limit and options.
        /// </summary>
        public static WebinarFeatureSettings Create(WebinarFeatureLimit limit, WebinarFeatureOptions options)
        {
            var settings = new WebinarFeatureSettings(limit.Available, options.Enabled)
            {
                MaxSpeakersCount = limit.MaxSpeakersCount,
                MaxStreamsCount = limit.MaxStreamsCount,
                MaxViewersPerStream = limit.MaxViewersPerStream,
                EnabledLandings = limit.EnabledLandings,
                EnabledApi = limit.EnabledApi,
                EnabledColdEmails = limit.EnabledColdEmails,
                MaxColdEmailsPerTariff = limit.MaxColdEmailsPerTariff,
                AdditionalColdEmailsPerTariff = limit.AdditionalColdEmailsPerTariff,
                ColdEmailsClientData = options.ColdEmailsClientData,
                EnabledPostMailing = limit.EnabledPostMailing,
            };
            settings.EventType = new EventType(
                limit.EnabledEventTypes.EnabledWebinars,
                limit.EnabledEventTypes.EnabledBroadcasts,
                limit.EnabledEventTypes.EnabledRtmpBroadcasts);
            settings.Presentations = PresentationsFeatureSettings.Create(limit.Presentations, options.Presentations);
            return settings;
        }

        /// <summary>
        /// Presentation storage is turned back into a limit with
        /// NumberLimit.FromNumber(Presentations.StorageSizeMb). The event-type flags are copied
        /// into a new StreamEnabledEventType.
        /// </summary>
        public WebinarFeatureLimit CreateLimit()
        {
            return new WebinarFeatureLimit(
                Available,
                MaxStreamsCount,
                MaxSpeakersCount,
                MaxViewersPerStream,
                EnabledLandings,
                EnabledApi,
                EnabledColdEmails,
                MaxColdEmailsPerTariff,
                AdditionalColdEmailsPerTariff,
                EnabledPostMailing,
                new StreamEnabledEventType(
                    this.EventType.EnabledWebinars,
                    this.EventType.EnabledBroadcasts,
                    this.EventType.EnabledRtmpBroadcasts),
                new PresentationsFeatureLimit(Presentations.Available, NumberLimit.FromNumber(Presentations.StorageSizeMb)));
        }

        /// <summary>
        /// Only Presentations.Enabled goes into the nested options; presentation availability and
        /// storage return through CreateLimit instead.
        /// </summary>
        public WebinarFeatureOptions CreateOptions()
        {
            return new WebinarFeatureOptions(Enabled, ColdEmailsClientData, new PresentationsFeatureOptions(Presentations.Enabled));
        }
    }
}
