/*
 * Kiosk limit with an int kiosk count. The default is available with one kiosk, and merging takes
 * the larger count through Math.Max.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class KioskFeatureLimit : FeatureLimit, IFeatureLimit<KioskFeatureLimit>
{
    public KioskFeatureLimit()
    {
    }

    public KioskFeatureLimit(bool available, int maxKioskCount)
        : base(available)
    {
        MaxKioskCount = maxKioskCount;
    }

    public int MaxKioskCount { get; set; }

    public static KioskFeatureLimit CreateDefault()
    {
        return new KioskFeatureLimit(true, 1);
    }
}
