/*
 * Broadcast settings of a tariff: availability, caps on streams, speakers and viewers per stream,
 * switches for landings, API, cold emails and post mailing, cold email counts, allowed event types
 * and nested presentation limits. Unlike its sibling limits it does not implement IFeatureLimit of
 * itself, though it still offers a static CreateDefault.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class BroadcastFeatureLimit : FeatureLimit
{
    public BroadcastFeatureLimit()
    {
    }

    public BroadcastFeatureLimit(bool available) : base(available)
    {
    }

    /// <summary>
    /// Copies every argument into its property; the presentations argument replaces the default
    /// from the property initializer, so passing null leaves Presentations null.
    /// </summary>
    public BroadcastFeatureLimit(
        bool available,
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
        PresentationsFeatureLimit presentations) : base(available)
    {
        MaxStreamsCount = maxStreamsCount;
        MaxViewersPerStream = maxViewersPerStream;
        MaxSpeakersCount = maxSpeakersCount;
        EnabledLandings = enabledLandings;
        EnabledApi = enabledApi;
        EnabledColdEmails = enabledColdEmails;
        MaxColdEmailsPerTariff = maxColdEmailsPerTariff;
        AdditionalColdEmailsPerTariff = additionalColdEmailsPerTariff;
        EnabledPostMailing = enabledPostMailing;
        EnabledEventTypes = enabledEventTypes;
        Presentations = presentations;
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

    public PresentationsFeatureLimit Presentations { get; set; } = PresentationsFeatureLimit.CreateDefault();

    /// <summary>
    /// Unavailable with all counts zero and all switches false, while Presentations keeps
    /// PresentationsFeatureLimit.CreateDefault() from its initializer.
    /// </summary>
    public static BroadcastFeatureLimit CreateDefault()
    {
        return new BroadcastFeatureLimit(false);
    }
}
