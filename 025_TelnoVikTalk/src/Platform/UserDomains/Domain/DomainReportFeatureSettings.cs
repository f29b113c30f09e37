/*
 * Defines the domain report feature's options (an enabled flag) and its settings (available plus
 * enabled). Settings can be built from a billing limit plus options, and split back into them with
 * CreateLimit and CreateOptions, so the pair converts both ways.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class DomainReportFeatureOptions : FeatureOptions, IFeatureOptions<DomainReportFeatureOptions>
{
    public DomainReportFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    public static DomainReportFeatureOptions CreateDefault() => new(enabled: true);
}

/// <summary>
/// Binds these settings to FeatureType.DomainReport for the default Vcs product.
/// </summary>
[FeatureIdentity(FeatureType.DomainReport)]
public class DomainReportFeatureSettings : FeatureSettings, IFeatureSettings<DomainReportFeatureSettings, DomainReportFeatureLimit, DomainReportFeatureOptions>
{
    /// <summary>
    /// JSON deserialization goes through this internal constructor, matching parameters to the
    /// available and enabled values.
    /// </summary>
    [JsonConstructor]
    internal DomainReportFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    /// <summary>
    /// By default the report is both available and enabled.
    /// </summary>
    public static DomainReportFeatureSettings CreateDefault() => Create(available: true, enabled: true);

    public static DomainReportFeatureSettings Create(bool available, bool enabled) => new(available, enabled);

    /// <summary>
    /// Available comes from the limit and Enabled from the options.
    /// </summary>
    public static DomainReportFeatureSettings Create(DomainReportFeatureLimit limit, DomainReportFeatureOptions options) => new(limit.Available, options.Enabled);

    public DomainReportFeatureOptions CreateOptions() => new DomainReportFeatureOptions(Enabled);

    public DomainReportFeatureLimit CreateLimit() => new DomainReportFeatureLimit(Available);
}
