/*
 * Defines simultaneous translation options and settings and converts between them. The settings
 * hold Available and Enabled plus TranslatorMissingNotificationDisabled. Create(limit, options)
 * takes Available from the limit and the other two values from the options, and CreateLimit with
 * CreateOptions splits them back the same way. SystemModify copies the notification flag from
 * another settings object of this type before handing over to the base class.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class SimultaneousTranslationFeatureOptions : FeatureOptions, IFeatureOptions<SimultaneousTranslationFeatureOptions>
{
    public SimultaneousTranslationFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    public SimultaneousTranslationFeatureOptions(
        bool enabled,
        bool translatorMissingNotificationDisabled)
        : base(enabled)
    {
        TranslatorMissingNotificationDisabled = translatorMissingNotificationDisabled;
    }

    public bool TranslatorMissingNotificationDisabled { get; set; }

    public static SimultaneousTranslationFeatureOptions CreateDefault()
    {
        // TranslatorMissingNotificationDisabled is left false here.
        return new SimultaneousTranslationFeatureOptions(enabled: true);
    }
}

[FeatureIdentity(FeatureType.SimultaneousTranslation, ProductType.Vcs)]
public class SimultaneousTranslationFeatureSettings : FeatureSettings, IFeatureSettings<SimultaneousTranslationFeatureSettings, SimultaneousTranslationFeatureLimit, SimultaneousTranslationFeatureOptions>
{
    [JsonConstructor]
    internal SimultaneousTranslationFeatureSettings(
        bool available,
        bool enabled)
        : base(available, enabled)
    {
    }

    public static SimultaneousTranslationFeatureSettings Create(bool available, bool enabled)
    {
        return new SimultaneousTranslationFeatureSettings(available, enabled);
    }

    public static SimultaneousTranslationFeatureSettings CreateDefault()
    {
        // Enabled starts true while Available starts false, and the notification flag starts
        // false.
        return new SimultaneousTranslationFeatureSettings(available: false, enabled: true);
    }

    /// <summary>
    /// This is not a constructor parameter, so deserialization and Create(limit, options) fill it
    /// through the setter after construction.
    /// </summary>
    public bool TranslatorMissingNotificationDisabled { get; set; }

    public override void SystemModify(FeatureSettings settings)
    {
        // Any other settings type leaves this object untouched, because the method returns before
        // both the copy and the base call.
        if (settings is not SimultaneousTranslationFeatureSettings simultaneousTranslationSettings)
            return;

        TranslatorMissingNotificationDisabled = simultaneousTranslationSettings.TranslatorMissingNotificationDisabled;

        base.SystemModify(settings);
    }

    public static SimultaneousTranslationFeatureSettings Create(
        SimultaneousTranslationFeatureLimit limit,
        SimultaneousTranslationFeatureOptions options)
    {
        return new SimultaneousTranslationFeatureSettings(
                limit.Available,
                options.Enabled)
            {
                TranslatorMissingNotificationDisabled = options.TranslatorMissingNotificationDisabled,
            };
    }

    public SimultaneousTranslationFeatureOptions CreateOptions()
    {
        return new SimultaneousTranslationFeatureOptions(
            Enabled,
            TranslatorMissingNotificationDisabled);
    }

    public SimultaneousTranslationFeatureLimit CreateLimit()
    {
        // The limit carries only Available.
        return new SimultaneousTranslationFeatureLimit(Available);
    }
}
