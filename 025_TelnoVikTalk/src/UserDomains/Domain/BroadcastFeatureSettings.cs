/*
 * Adds broadcast capacity limits, presentation options, cold-email quotas with the client's
 * details, and a tariff date range to the base flags. Every property is settable. Only
 * Presentations starts from its own default; the rest keep their type defaults, so
 * ColdEmailsClientData stays null until it is assigned.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class BroadcastFeatureSettings : FeatureSettings
{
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

    public BroadcastFeatureSettings()
    {
    }

    public BroadcastFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }
}
