/*
 * Pairs a per-domain on/off option for activity metrics with a settings object that merges that
 * option with the tariff limit's availability flag. Create(limit, options) builds the settings
 * from the two halves, and CreateOptions and CreateLimit split them back out, so a round trip
 * keeps both flags.
 */
using TelnoVik.Talk.Platform.UserDomains.Extensions;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class ActivityMetricsFeatureOptions : FeatureOptions, IFeatureOptions<ActivityMetricsFeatureOptions>
{
    public ActivityMetricsFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    /// <summary>
    /// Options carry only the enabled flag, and it defaults to on.
    /// </summary>
    public static ActivityMetricsFeatureOptions CreateDefault() => new(true);
}

[FeatureIdentity(FeatureType.ActivityMetrics, ProductType.Vcs)]
public class ActivityMetricsFeatureSettings : FeatureSettings,
                                              IFeatureSettings<ActivityMetricsFeatureSettings, Platform.Billing.Tariffs.FeatureLimits.ActivityMetricsFeatureLimit, ActivityMetricsFeatureOptions>
{
    /// <summary>
    /// The constructor is private, so other code creates instances only through the static
    /// factories. The attribute lets System.Text.Json still call it, matching JSON properties to
    /// the parameter names.
    /// </summary>
    [System.Text.Json.Serialization.JsonConstructor]
    private ActivityMetricsFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    /// <summary>
    /// Both availability and enabled start true.
    /// </summary>
    public static ActivityMetricsFeatureSettings CreateDefault() => new(true, true);

    public static ActivityMetricsFeatureSettings Create(Platform.Billing.Tariffs.FeatureLimits.ActivityMetricsFeatureLimit limit, ActivityMetricsFeatureOptions options) => new(limit.Available, options.Enabled);

    public static ActivityMetricsFeatureSettings Create(bool available, bool enabled) => new(available, enabled);

    public ActivityMetricsFeatureOptions CreateOptions() => new(Enabled);

    public Platform.Billing.Tariffs.FeatureLimits.ActivityMetricsFeatureLimit CreateLimit()
        => new(Available);
}
