/*
 * Holds a domain's custom AI feature state: availability, the enabled flag and a separate AI
 * scenarios flag. The factories build it from defaults, from raw flags, or from a tariff limit
 * plus domain options, and CreateOptions and CreateLimit split it back into those two halves.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

[FeatureIdentity(FeatureType.CustomAi, ProductType.Vcs)]
public class CustomAiFeatureSettings : FeatureSettings, IFeatureSettings<CustomAiFeatureSettings, CustomAiFeatureLimit, CustomAiFeatureOptions>
{
    [JsonConstructor]
    private CustomAiFeatureSettings(bool available, bool enabled, bool aiScenariosEnabled = false)
        : base(available, enabled)
    {
        AiScenariosEnabled = aiScenariosEnabled;
    }

    public bool AiScenariosEnabled { get; private set; }

    /// <summary>
    /// Scenarios count as active only when the base IsActive holds as well, so a set scenarios flag
    /// alone returns false.
    /// </summary>
    public bool IsScenariosActive => IsActive && AiScenariosEnabled;

    public static CustomAiFeatureSettings CreateDefault() => new(false, false);

    public static CustomAiFeatureSettings Create(bool available, bool enabled, bool aiScenariosEnabled = false) =>
        new(available, enabled, aiScenariosEnabled);

    /// <summary>
    /// A null limit gives an unavailable feature. Availability comes only from the limit, and both
    /// enabled flags come from options.
    /// </summary>
    public static CustomAiFeatureSettings Create(CustomAiFeatureLimit limit, CustomAiFeatureOptions options) =>
        new(limit?.Available ?? false, options.Enabled, options.AiScenariosEnabled);

    public CustomAiFeatureOptions CreateOptions() => new(Enabled, AiScenariosEnabled);

    public CustomAiFeatureLimit CreateLimit() => new(Available);
}
