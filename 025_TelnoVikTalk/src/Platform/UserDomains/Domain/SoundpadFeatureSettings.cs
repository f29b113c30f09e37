/*
 * Soundpad settings keep, besides Available and Enabled, how many custom sounds are allowed and
 * whether system sounds are turned off. The options carry Enabled and those two values, and the
 * limit carries only Available. Create(limit, options) merges them, and CreateOptions with
 * CreateLimit splits them back. SystemModify copies the two soundpad values from another settings
 * object before the base class handles the rest.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class SoundpadFeatureOptions : FeatureOptions, IFeatureOptions<SoundpadFeatureOptions>
{
    public SoundpadFeatureOptions(bool enabled, int customSoundsCount, bool systemSoundsDisabled)
        : base(enabled)
    {
        CustomSoundsCount = customSoundsCount;
        SystemSoundsDisabled = systemSoundsDisabled;
    }

    public int CustomSoundsCount { get; set; }

    public bool SystemSoundsDisabled { get; set; }

    public static SoundpadFeatureOptions CreateDefault()
    {
        // Default options are disabled, allow six custom sounds and leave SystemSoundsDisabled
        // false.
        return new SoundpadFeatureOptions(false, 6, false);
    }
}

[FeatureIdentity(FeatureType.Soundpad, ProductType.Vcs)]
public class SoundpadFeatureSettings : FeatureSettings, IFeatureSettings<SoundpadFeatureSettings, SoundpadFeatureLimit, SoundpadFeatureOptions>
{
    /// <summary>
    /// The parameter order here is systemSoundsDisabled then customSoundsCount, the reverse of the
    /// options constructor; because the types differ, a swapped call fails to compile.
    /// </summary>
    [JsonConstructor]
    internal SoundpadFeatureSettings(
        bool available,
        bool enabled,
        bool systemSoundsDisabled,
        int customSoundsCount)
        : base(available, enabled)
    {
        CustomSoundsCount = customSoundsCount;
        SystemSoundsDisabled = systemSoundsDisabled;
    }

    public int CustomSoundsCount { get; set; }

    public bool SystemSoundsDisabled { get; set; }

    public static SoundpadFeatureSettings Create(
        bool available,
        bool enabled,
        bool systemSoundsDisabled,
        int customSoundsCount)
    {
        return new SoundpadFeatureSettings(available, enabled, systemSoundsDisabled, customSoundsCount);
    }

    public static SoundpadFeatureSettings CreateDefault()
    {
        // The arguments mean not available, not enabled, system sounds not disabled, and six
        // custom sounds.
        return Create(false, false, false, 6);
    }

    public override void SystemModify(FeatureSettings settings)
    {
        // This is a direct cast, so passing any other settings type throws InvalidCastException
        // before anything is copied.
        var soundpadSettings = (SoundpadFeatureSettings)settings;

        CustomSoundsCount = soundpadSettings.CustomSoundsCount;
        SystemSoundsDisabled = soundpadSettings.SystemSoundsDisabled;

        base.SystemModify(settings);
    }

    public static SoundpadFeatureSettings Create(SoundpadFeatureLimit limit, SoundpadFeatureOptions options)
    {
        return new SoundpadFeatureSettings(limit.Available, options.Enabled, options.SystemSoundsDisabled, options.CustomSoundsCount);
    }

    public SoundpadFeatureOptions CreateOptions()
    {
        return new SoundpadFeatureOptions(Enabled, CustomSoundsCount, SystemSoundsDisabled);
    }

    public SoundpadFeatureLimit CreateLimit()
    {
        return new SoundpadFeatureLimit(Available);
    }
}
