/*
 * Defines the notes feature's options and settings. The options carry only the inherited Enabled
 * flag. The settings hold Available and Enabled and convert to and from a NotesFeatureLimit and
 * NotesFeatureOptions pair, taking Available from the limit and Enabled from the options.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class NotesFeatureOptions : FeatureOptions, IFeatureOptions<NotesFeatureOptions>
{
    public NotesFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    public static NotesFeatureOptions CreateDefault()
    {
        // Options default to enabled.
        return new NotesFeatureOptions(true);
    }
}

[FeatureIdentity(FeatureType.Note, ProductType.Vcs)]
public class NotesFeatureSettings : FeatureSettings, IFeatureSettings<NotesFeatureSettings, NotesFeatureLimit, NotesFeatureOptions>
{
    [JsonConstructor]
    internal NotesFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public static NotesFeatureSettings CreateDefault()
    {
        // Both flags default to true, so a default instance has notes available and switched on
        // without being built from a limit.
        return new NotesFeatureSettings(true, true);
    }

    public static NotesFeatureSettings Create(bool available, bool enabled)
    {
        return new NotesFeatureSettings(available, enabled);
    }

    public static NotesFeatureSettings Create(NotesFeatureLimit limit, NotesFeatureOptions options)
    {
        return new NotesFeatureSettings(limit.Available, options.Enabled);
    }

    public NotesFeatureOptions CreateOptions()
    {
        return new NotesFeatureOptions(Enabled);
    }

    public NotesFeatureLimit CreateLimit()
    {
        return new NotesFeatureLimit(Available);
    }
}
