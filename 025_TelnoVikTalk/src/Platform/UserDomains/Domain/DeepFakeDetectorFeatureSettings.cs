/*
 * Holds deep-fake detector state for a domain by merging the tariff limit (availability and the
 * detection cap) with domain options (enabled flag, notifications and storage). Create(limit,
 * options) joins the two halves, and CreateOptions and CreateLimit split them apart again.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

[FeatureIdentity(FeatureType.DeepFakeDetector, ProductType.Vcs)]
public class DeepFakeDetectorFeatureSettings : FeatureSettings, IFeatureSettings<DeepFakeDetectorFeatureSettings, DeepFakeDetectorFeatureLimit, DeepFakeDetectorFeatureOptions>
{
    public DeepFakeDetectorFeatureSettings()
    {
    }

    private DeepFakeDetectorFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    /// <summary>
    /// Create(limit, options) leaves this null when the tariff count is unlimited.
    /// </summary>
    public int? MaxDetectionsCount { get; set; }
    public DeepFakeDetectorFeatureNotifications Notifications { get; set; } = new DeepFakeDetectorFeatureNotifications();
    public DeepFakeDetectorStorageType StorageType { get; set; }

    /// <summary>
    /// Unlike the other defaults in these files, enabled is true while available is false.
    /// </summary>
    public static DeepFakeDetectorFeatureSettings CreateDefault() => new(false, true);

    public static DeepFakeDetectorFeatureSettings Create(bool available, bool enabled) => new(available, enabled);

    public static DeepFakeDetectorFeatureSettings Create(DeepFakeDetectorFeatureLimit limit, DeepFakeDetectorFeatureOptions options)
    {
        // An unlimited count becomes null; otherwise the numeric Limit is copied, so a limit of 50
        // gives 50. Notifications ends up as the same object as options.Notifications, so a change
        // made through either one shows in both.
        var settings = new DeepFakeDetectorFeatureSettings(limit.Available, options.Enabled)
        {
            MaxDetectionsCount = limit.MaxDetectionsCount.IsUnlimited ? (int?)null : limit.MaxDetectionsCount.Limit,
            Notifications = options.Notifications,
            StorageType = options.StorageType
        };
        return settings;
    }

    public DeepFakeDetectorFeatureOptions CreateOptions() => new(Enabled, Notifications, StorageType);

    public DeepFakeDetectorFeatureLimit CreateLimit() => new(Available, NumberLimit.FromNumber(MaxDetectionsCount));
}
