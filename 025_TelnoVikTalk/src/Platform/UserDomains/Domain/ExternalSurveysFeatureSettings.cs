/*
 * Holds the available and enabled flags for the external surveys feature; instances come only from
 * the static factories, which pass both flags to the base class.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class ExternalSurveysFeatureSettings : FeatureSettings
{
    private ExternalSurveysFeatureSettings(
        bool available,
        bool enabled
    )
        : base(available, enabled)
    {
    }

    public static ExternalSurveysFeatureSettings Create(
        bool available,
        bool enabled
    )
    {
        return new ExternalSurveysFeatureSettings(
            available,
            enabled
        );
    }

    public static ExternalSurveysFeatureSettings CreateDefault()
    {
        // The default turns the feature off: neither available nor enabled.
        return new ExternalSurveysFeatureSettings(false, false);
    }
}
