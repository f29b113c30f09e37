/*
 * Holds DLP state for a domain, taking availability from the tariff limit and everything else from
 * domain options. Create(limit, options), CreateOptions and CreateLimit convert between the split
 * and merged forms. Modify rewrites every field except availability. The AllowsSending overloads
 * decide, for each event type, whether sending applies, and both depend on IsConfigured.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

[FeatureIdentity(FeatureType.Dlp, ProductType.Vcs)]
public class DlpFeatureSettings : FeatureSettings, IFeatureSettings<DlpFeatureSettings, DlpFeatureLimit, DlpFeatureOptions>
{
    [JsonConstructor]
    internal DlpFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public DlpObservedEvents ObservedEvents { get; set; } = new();
    public string PublishUrl { get; set; }
    public bool IgnoreTlsConnection { get; set; }
    public bool IgnoreCertValidation { get; set; }
    public DlpType DlpType { get; set; }

    /// <summary>
    /// The parameter order differs from Create: certificate validation comes before TLS here. Both
    /// are bool, so swapped arguments still compile.
    /// </summary>
    public void Modify(bool enabled, DlpObservedEvents observedEvents, string publishUrl, DlpType dlpType, bool ignoreCertValidation, bool ignoreTlsConnection)
    {
        Enabled = enabled;
        ObservedEvents = observedEvents;
        PublishUrl = publishUrl;
        DlpType = dlpType;
        IgnoreCertValidation = ignoreCertValidation;
        IgnoreTlsConnection = ignoreTlsConnection;
    }

    public static DlpFeatureSettings Create(bool available, bool enabled, DlpObservedEvents observedEvents, string publishUrl, DlpType dlpType, bool ignoreTlsConnection, bool ignoreCertValidation)
        => new(available, enabled)
        {
            ObservedEvents = observedEvents,
            PublishUrl = publishUrl,
            DlpType = dlpType,
            IgnoreTlsConnection = ignoreTlsConnection,
            IgnoreCertValidation = ignoreCertValidation
        };

    public static DlpFeatureSettings CreateDefault() => new(false, false);

    /// <summary>
    /// Returns true only for a configured feature whose observed set contains this type. For
    /// example, an active feature with a URL but an empty DlpEventTypes set returns false.
    /// </summary>
    public bool AllowsSending(DlpEventType dlpEventType)
    {
        return IsConfigured() && ObservedEvents.DlpEventTypes.Contains(dlpEventType);
    }

    /// <summary>
    /// Works the same way as the general overload but checks the separate chat event set.
    /// </summary>
    public bool AllowsSending(ChatDlpEventType dlpEventType)
    {
        return IsConfigured() && ObservedEvents.ChatDlpEventTypes.Contains(dlpEventType);
    }

    /// <summary>
    /// A null PublishUrl makes this false whatever the flags are.
    /// </summary>
    public bool IsConfigured()
    {
        return IsActive && PublishUrl != null;
    }

    /// <summary>
    /// Delegates to the long Create and passes TLS before certificate validation, which is the
    /// order that overload expects.
    /// </summary>
    public static DlpFeatureSettings Create(DlpFeatureLimit limit, DlpFeatureOptions options) => Create(limit.Available, options.Enabled, options.ObservedEvents, options.PublishUrl, options.DlpType, options.IgnoreTlsConnection, options.IgnoreCertValidation);

    public DlpFeatureOptions CreateOptions() => new(Enabled, ObservedEvents, PublishUrl, DlpType, IgnoreTlsConnection, IgnoreCertValidation);

    public DlpFeatureLimit CreateLimit() => new(Available);
}
