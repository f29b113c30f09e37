/*
 * Availability-only limit for simultaneous translation, disabled by default. Two instances merge
 * through the generic Summarize overload, which ORs Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class SimultaneousTranslationFeatureLimit : FeatureLimit, IFeatureLimit<SimultaneousTranslationFeatureLimit>
{
    public SimultaneousTranslationFeatureLimit()
    {
    }

    public SimultaneousTranslationFeatureLimit(bool available)
        : base(available)
    {
    }

    public static SimultaneousTranslationFeatureLimit CreateDefault()
    {
        return new SimultaneousTranslationFeatureLimit(false);
    }
}
