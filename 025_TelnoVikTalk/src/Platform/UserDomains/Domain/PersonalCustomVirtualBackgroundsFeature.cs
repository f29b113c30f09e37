/*
 * Defines options and settings for personal custom virtual backgrounds. The options hold only
 * Enabled. The settings hold Available and Enabled; they are built from a limit and options pair
 * by taking Available from the limit and Enabled from the options, and CreateLimit and
 * CreateOptions turn them back into that pair.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class PersonalCustomVirtualBackgroundsFeatureOptions : FeatureOptions, IFeatureOptions<PersonalCustomVirtualBackgroundsFeatureOptions>
{
    public PersonalCustomVirtualBackgroundsFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    /// <summary>
    /// Options default to enabled.
    /// </summary>
    public static PersonalCustomVirtualBackgroundsFeatureOptions CreateDefault()
    {
        return new PersonalCustomVirtualBackgroundsFeatureOptions(true);
    }
}

[FeatureIdentity(FeatureType.PersonalCustomVirtualBackgrounds, ProductType.Vcs)]
public class PersonalCustomVirtualBackgroundsFeatureSettings : FeatureSettings, IFeatureSettings<PersonalCustomVirtualBackgroundsFeatureSettings, PersonalCustomVirtualBackgroundsFeatureLimit, PersonalCustomVirtualBackgroundsFeatureOptions>
{
    /// <summary>
    /// Marked as the constructor System.Text.Json uses. It is internal, so other assemblies go
    /// through the factories.
    /// </summary>
    [JsonConstructor]
    internal PersonalCustomVirtualBackgroundsFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public static PersonalCustomVirtualBackgroundsFeatureSettings CreateDefault()
    {
        // Both flags default to true, unlike the neural-network backgrounds default, which is not
        // available.
        return new PersonalCustomVirtualBackgroundsFeatureSettings(true, true);
    }

    public static PersonalCustomVirtualBackgroundsFeatureSettings Create(bool available, bool enabled)
    {
        return new PersonalCustomVirtualBackgroundsFeatureSettings(available, enabled);
    }

    /// <summary>
    /// Only the limit decides Available and only the options decide Enabled.
    /// </summary>
    public static PersonalCustomVirtualBackgroundsFeatureSettings Create(PersonalCustomVirtualBackgroundsFeatureLimit limit, PersonalCustomVirtualBackgroundsFeatureOptions options)
    {
        return new PersonalCustomVirtualBackgroundsFeatureSettings(limit.Available, options.Enabled);
    }

    public PersonalCustomVirtualBackgroundsFeatureOptions CreateOptions()
    {
        return new PersonalCustomVirtualBackgroundsFeatureOptions(Enabled);
    }

    public PersonalCustomVirtualBackgroundsFeatureLimit CreateLimit()
    {
        return new PersonalCustomVirtualBackgroundsFeatureLimit(Available);
    }
}
