/*
 * Agenda settings combine tariff availability with the domain's options. Unlike the simpler
 * features, they carry the extra DisableSavingToConferenceHistory flag both ways: Create(limit,
 * options) copies it in and CreateOptions copies it back out. CreateLimit carries only
 * availability.
 */
using TelnoVik.Talk.Platform.UserDomains.Extensions;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

[FeatureIdentity(FeatureType.Agenda, ProductType.Vcs)]
public class AgendaFeatureSettings : FeatureSettings, IFeatureSettings<AgendaFeatureSettings, Platform.Billing.Tariffs.FeatureLimits.AgendaFeatureLimit, AgendaFeatureOptions>
{
    public bool DisableSavingToConferenceHistory { get; set; }

    /// <summary>
    /// The constructor is public and parameterless, so deserializers and object initializers can
    /// build settings without using the factories.
    /// </summary>
    public AgendaFeatureSettings()
    {
    }

    /// <summary>
    /// This private constructor is the one the static factories use to set both base flags.
    /// </summary>
    private AgendaFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public static AgendaFeatureSettings CreateDefault() => new(true, true);
    /// <summary>
    /// This overload leaves DisableSavingToConferenceHistory at false.
    /// </summary>
    public static AgendaFeatureSettings Create(bool available, bool enabled) => new(available, enabled);

    public static AgendaFeatureSettings Create(Platform.Billing.Tariffs.FeatureLimits.AgendaFeatureLimit limit, AgendaFeatureOptions options) => new(limit.Available, options.Enabled)
    {
        DisableSavingToConferenceHistory = options.DisableSavingToConferenceHistory
    };

    /// <summary>
    /// The flag is copied here so that options rebuilt from stored settings do not lose it.
    /// </summary>
    public AgendaFeatureOptions CreateOptions() => new(Enabled)
    {
        DisableSavingToConferenceHistory = DisableSavingToConferenceHistory
    };

    public Platform.Billing.Tariffs.FeatureLimits.AgendaFeatureLimit CreateLimit() =>
        new(Available);
}
