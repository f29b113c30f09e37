/*
 * Availability flag for custom AI; CreateDefault returns it disabled, as does the parameterless
 * constructor.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class CustomAiFeatureLimit : FeatureLimit, IFeatureLimit<CustomAiFeatureLimit>
{
    public CustomAiFeatureLimit()
    {
    }

    public CustomAiFeatureLimit(bool available) : base(available)
    {
    }

    public static CustomAiFeatureLimit CreateDefault()
    {
        return new CustomAiFeatureLimit(false);
    }
}
