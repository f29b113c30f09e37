/*
 * Broadcast feature settings that merge a tariff limit with options. The limit holds counts,
 * switches, event types and a nested presentations limit; the options hold the enabled flag,
 * cold-email client data and presentation options. Create copies each piece onto flat properties.
 * CreateLimit and CreateOptions rebuild the two objects from those properties, turning EventType
 * into StreamEnabledEventType and the presentations settings into a presentations limit and
 * options.
 */
using System;
using System.Text.Json.Serialization;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class BroadcastFeatureSettings : FeatureSettings
{
    public BroadcastFeatureSettings()
    {
    }

    [JsonConstructor]
    public BroadcastFeatureSettings(
        bool available,
        bool enabled)
        : base(available, enabled)
    {
    }

    public int MaxSpeakersCount { get; set; }

    public int MaxStreamsCount { get; set; }

    public int MaxViewersPerStream { get; set; }

    public bool EnabledLandings { get; set; }

    public bool EnabledApi { get; set; }

    public bool EnabledColdEmails { get; set; }

    public int MaxColdEmailsPerTariff { get; set; }

    public int AdditionalColdEmailsPerTariff { get; set; }

    /// <summary>
    /// Create does not fill StartTariffDate or EndTariffDate, and CreateLimit and CreateOptions do
    /// not carry them. They keep whatever a caller assigns and are not kept by a round trip through
    /// limit and options.
    /// </summary>
    public DateTime StartTariffDate { get; set; }

    public DateTime EndTariffDate { get; set; }

    public ColdEmailsClientData ColdEmailsClientData { get; set; }

    public bool EnabledPostMailing { get; set; }

    public EventType EventType { get; set; }

    /// <summary>
    /// Starts as the presentations default, so the nested settings are non-null even for instances
    /// built with the parameterless or JSON constructor.
    /// </summary>
    [FeatureIdentity(FeatureType.Presentations, ProductType.Broadcast)]
    public PresentationsFeatureSettings Presentations { get; set; } = PresentationsFeatureSettings.CreateDefault();

    public static BroadcastFeatureSettings Create(
        BroadcastFeatureLimit limit,
        BroadcastFeatureOptions options)
    {
        // Available comes from the limit and Enabled from the options. Every other value comes
        // from the limit, except ColdEmailsClientData, which comes from the options, and
        // Presentations, which is built from both.
        return new BroadcastFeatureSettings(limit.Available, options.Enabled)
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
            EventType = new EventType(limit.EnabledEventTypes.EnabledWebinars, limit.EnabledEventTypes.EnabledBroadcasts, limit.EnabledEventTypes.EnabledRtmpBroadcasts),
            Presentations = PresentationsFeatureSettings.Create(limit.Presentations, options.Presentations),
        };
    }

    public BroadcastFeatureLimit CreateLimit()
    {
        // The limit constructor is positional and many arguments share the types int or bool. A
        // new field must go at its matching parameter position, because swapped values of the same
        // type still compile.
        return new BroadcastFeatureLimit(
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
            new StreamEnabledEventType(EventType.EnabledWebinars, EventType.EnabledBroadcasts, EventType.EnabledRtmpBroadcasts),
            new PresentationsFeatureLimit(Presentations.Available, NumberLimit.FromNumber(Presentations.StorageSizeMb)));
    }

    /// <summary>
    /// Carries only Enabled, ColdEmailsClientData and the presentations enabled flag; every count
    /// and switch goes to CreateLimit instead.
    /// </summary>
    public BroadcastFeatureOptions CreateOptions()
    {
        return new BroadcastFeatureOptions(
            Enabled,
            ColdEmailsClientData,
            new PresentationsFeatureOptions(Presentations.Enabled));
    }
}
