/*
 * Stream limit holding an availability flag, int quotas for streams, viewers and cold emails,
 * several feature flags and the enabled event types. CreateDefault uses the availability-only
 * constructor, so every quota is zero, every flag is false and EnabledEventTypes is the all-false
 * default struct. FeatureLimitExtensions merges two instances by summing the int quotas and ORing
 * the flags and event types.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class StreamFeatureLimit : FeatureLimit, IFeatureLimit<StreamFeatureLimit>
{
    public int MaxStreamsCount { get; set; }

    public int MaxViewersPerStream { get; set; }

    public bool EnabledLandings { get; set; }

    public bool EnabledColdEmails { get; set; }

    public int MaxColdEmailsPerTariff { get; set; }

    public int AdditionalColdEmailsPerTariff { get; set; }

    public bool EnabledStreamApi { get; set; }

    public bool EnabledPostMailing { get; set; }

    public StreamEnabledEventType EnabledEventTypes { get; set; }

    public StreamFeatureLimit()
    {
    }

    public StreamFeatureLimit(bool available)
        : base(available)
    {
    }

    /// <summary>
    /// The full constructor, which the merge in FeatureLimitExtensions calls. Its parameters follow
    /// the property order, and the int quotas are stored as given with no range checks.
    /// </summary>
    public StreamFeatureLimit(bool available,
                              int maxStreamsCount,
                              int maxViewersPerStream,
                              bool enabledLandings,
                              bool enabledColdEmails,
                              int maxColdEmailsPerTariff,
                              int additionalColdEmailsPerTariff,
                              bool enabledStreamApi,
                              bool enabledPostMailing,
                              StreamEnabledEventType enabledEventTypes)
        : base(available)
    {
        Available = available;
        MaxStreamsCount = maxStreamsCount;
        MaxViewersPerStream = maxViewersPerStream;
        EnabledLandings = enabledLandings;
        EnabledColdEmails = enabledColdEmails;
        MaxColdEmailsPerTariff = maxColdEmailsPerTariff;
        AdditionalColdEmailsPerTariff = additionalColdEmailsPerTariff;
        EnabledStreamApi = enabledStreamApi;
        EnabledPostMailing = enabledPostMailing;
        EnabledEventTypes = enabledEventTypes;
    }

    public static StreamFeatureLimit CreateDefault()
    {
        return new StreamFeatureLimit(false);
    }
}
