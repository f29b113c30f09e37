/*
 * The options half of the DLP feature: the enabled flag, the publish target and TLS flags, the DLP
 * type and the observed events. The short constructor, which CreateDefault uses, leaves PublishUrl
 * null and ObservedEvents with empty sets; the long constructor fills every field.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class DlpFeatureOptions : FeatureOptions, IFeatureOptions<DlpFeatureOptions>
{
    public DlpFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    public DlpFeatureOptions(bool enabled, DlpObservedEvents observedEvents, string publishUrl, DlpType dlpType, bool ignoreTlsConnection, bool ignoreCertValidation)
        : base(enabled)
    {
        ObservedEvents = observedEvents;
        PublishUrl = publishUrl;
        DlpType = dlpType;
        IgnoreTlsConnection = ignoreTlsConnection;
        IgnoreCertValidation = ignoreCertValidation;
    }

    /// <summary>
    /// Initialized here so a new options object observes no events rather than holding null.
    /// </summary>
    public DlpObservedEvents ObservedEvents { get; set; } = new();
    public string PublishUrl { get; set; }
    public bool IgnoreTlsConnection { get; set; }
    public bool IgnoreCertValidation { get; set; }
    public DlpType DlpType { get; set; }

    public static DlpFeatureOptions CreateDefault() => new(false);
}
