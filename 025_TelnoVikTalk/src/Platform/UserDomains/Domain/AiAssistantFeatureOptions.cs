/*
 * Holds the AI assistant's enabled option and the settings that join it with tariff availability.
 * The factories and the Create/CreateOptions/CreateLimit conversions follow the same two-flag
 * pattern as the other features. The one difference is the default settings, which start
 * unavailable.
 */
using TelnoVik.Talk.Platform.UserDomains.Extensions;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class AiAssistantFeatureOptions : FeatureOptions, IFeatureOptions<AiAssistantFeatureOptions>
{
    public AiAssistantFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    public static AiAssistantFeatureOptions CreateDefault() => new(true);
}

[FeatureIdentity(FeatureType.AiAssistant, ProductType.Vcs)]
public class AiAssistantFeatureSettings : FeatureSettings,
                                          IFeatureSettings<AiAssistantFeatureSettings, Platform.Billing.Tariffs.FeatureLimits.AiAssistantFeatureLimit, AiAssistantFeatureOptions>
{
    /// <summary>
    /// The constructor is internal rather than private, so other code in this assembly can
    /// construct settings directly. System.Text.Json also uses it when deserializing.
    /// </summary>
    [System.Text.Json.Serialization.JsonConstructor]
    internal AiAssistantFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    /// <summary>
    /// Unlike the other defaults here, availability starts false while enabled is true.
    /// </summary>
    public static AiAssistantFeatureSettings CreateDefault() => new(false, true);
    public static AiAssistantFeatureSettings Create(Platform.Billing.Tariffs.FeatureLimits.AiAssistantFeatureLimit limit, AiAssistantFeatureOptions options) => new(limit.Available, options.Enabled);
    public static AiAssistantFeatureSettings Create(bool available, bool enabled) => new(available, enabled);

    public AiAssistantFeatureOptions CreateOptions() => new(Enabled);
    public Platform.Billing.Tariffs.FeatureLimits.AiAssistantFeatureLimit CreateLimit() => new(Available);
}
