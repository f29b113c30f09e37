/*
 * Extends the base available/enabled feature settings with webinar limits, cold-email quotas,
 * tariff start and end dates, post mailing and an event type. Both constructors only forward to
 * the base. Presentations starts from PresentationsFeatureSettings.CreateDefault, while every
 * other field keeps its type default. None of the counts has a range check, so negative values are
 * stored as given.
 */
using System;

using Newtonsoft.Json;

using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.UserDomains.Claims;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class WebinarFeatureSettings : FeatureSettings
    {
        public WebinarFeatureSettings()
        {
        }

        public WebinarFeatureSettings(bool available, bool enabled) : base(available, enabled)
        {
        }

        public int MaxSpeakersCount { get; set; }
        public int MaxStreamsCount { get; set; }
        public int MaxViewersPerStream { get; set; }
        public PresentationsFeatureSettings Presentations { get; set; } = PresentationsFeatureSettings.CreateDefault();
        public bool EnabledLandings { get; set; }
        public bool EnabledApi { get; set; }
        public bool EnabledColdEmails { get; set; }
        public int MaxColdEmailsPerTariff { get; set; }
        public int AdditionalColdEmailsPerTariff { get; set; }
        public DateTime StartTariffDate { get; set; }
        public DateTime EndTariffDate { get; set; }
        public ColdEmailsClientData ColdEmailsClientData { get; set; }
        public bool EnabledPostMailing { get; set; }
        public EventType EventType { get; set; }
    }
}
