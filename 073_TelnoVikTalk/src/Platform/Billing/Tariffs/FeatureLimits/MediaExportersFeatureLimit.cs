/*
 * Availability-only limit whose CreateDefault enables it. Summarize on it resolves to the generic
 * overload, which ORs Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class MediaExportersFeatureLimit : FeatureLimit, IFeatureLimit<MediaExportersFeatureLimit>
{
    public MediaExportersFeatureLimit()
    {
    }

    public MediaExportersFeatureLimit(bool available)
        : base(available)
    {
    }

    public static MediaExportersFeatureLimit CreateDefault()
    {
        return new MediaExportersFeatureLimit(true);
    }
}
