/*
 * Availability-only limit for the soundpad, disabled by default. The generic Summarize overload
 * merges it by ORing Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class SoundpadFeatureLimit : FeatureLimit, IFeatureLimit<SoundpadFeatureLimit>
{
    public SoundpadFeatureLimit()
    {
    }

    public SoundpadFeatureLimit(bool available)
        : base(available)
    {
    }

    public static SoundpadFeatureLimit CreateDefault()
    {
        return new SoundpadFeatureLimit(false);
    }
}
