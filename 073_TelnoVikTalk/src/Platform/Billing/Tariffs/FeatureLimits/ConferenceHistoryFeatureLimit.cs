/*
 * Availability flag for conference history; CreateDefault returns it disabled, as does the
 * parameterless constructor.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ConferenceHistoryFeatureLimit : FeatureLimit, IFeatureLimit<ConferenceHistoryFeatureLimit>
{
    public ConferenceHistoryFeatureLimit()
    {
    }

    public ConferenceHistoryFeatureLimit(bool available) : base(available)
    {
    }

    public static ConferenceHistoryFeatureLimit CreateDefault()
    {
        return new ConferenceHistoryFeatureLimit(false);
    }
}
