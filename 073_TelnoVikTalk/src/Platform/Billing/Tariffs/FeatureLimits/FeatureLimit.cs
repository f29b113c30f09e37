/*
 * Base of the feature limits above, holding the shared Available flag, false unless set.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class FeatureLimit
{
    protected FeatureLimit()
    {
    }

    public FeatureLimit(bool available)
    {
        Available = available;
    }

    public bool Available { get; set; }
}
