/*
 * Availability flag for corporate telephony; CreateDefault returns it disabled, as does the
 * parameterless constructor.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class CorpTelephonyFeatureLimit : FeatureLimit, IFeatureLimit<CorpTelephonyFeatureLimit>
{
    public CorpTelephonyFeatureLimit()
    {
    }

    public CorpTelephonyFeatureLimit(bool available) : base(available)
    {
    }

    public static CorpTelephonyFeatureLimit CreateDefault()
    {
        return new CorpTelephonyFeatureLimit(false);
    }
}
