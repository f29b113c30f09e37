/*
 * Availability flag for DLP; CreateDefault returns it disabled, as does the parameterless
 * constructor.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class DlpFeatureLimit : FeatureLimit, IFeatureLimit<DlpFeatureLimit>
{
    public DlpFeatureLimit()
    {
    }

    public DlpFeatureLimit(bool available) : base(available)
    {
    }

    public static DlpFeatureLimit CreateDefault()
    {
        return new DlpFeatureLimit(false);
    }
}
