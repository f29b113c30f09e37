/*
 * Availability-only limit for the timer, enabled by default. Merging via the generic Summarize ORs
 * Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class TimerFeatureLimit : FeatureLimit, IFeatureLimit<TimerFeatureLimit>
{
    public TimerFeatureLimit()
    {
    }

    public TimerFeatureLimit(bool available)
        : base(available)
    {
    }

    public static TimerFeatureLimit CreateDefault()
    {
        return new TimerFeatureLimit(true);
    }
}
