/*
 * Availability flag for the agenda; the bool constructor sets Available directly instead of
 * through the base constructor, and CreateDefault enables it.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class AgendaFeatureLimit : FeatureLimit, IFeatureLimit<AgendaFeatureLimit>
{
    public AgendaFeatureLimit()
    {
    }

    public AgendaFeatureLimit(bool available)
    {
        Available = available;
    }

    public static AgendaFeatureLimit CreateDefault()
    {
        return new AgendaFeatureLimit(true);
    }
}
