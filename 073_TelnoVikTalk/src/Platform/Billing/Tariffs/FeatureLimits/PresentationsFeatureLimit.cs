/*
 * Presentations limit pairing an availability flag with a storage size in megabytes, held as a
 * NumberLimit. The default is off with zero storage, and merging adds the two sizes.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class PresentationsFeatureLimit : FeatureLimit, IFeatureLimit<PresentationsFeatureLimit>
{
    public PresentationsFeatureLimit()
    {
    }

    public PresentationsFeatureLimit(bool available, NumberLimit storageSizeMb)
        : base(available)
    {
        StorageSizeMb = storageSizeMb;
    }

    public NumberLimit StorageSizeMb { get; set; }

    public static PresentationsFeatureLimit CreateDefault()
    {
        return new PresentationsFeatureLimit(false, NumberLimit.Zero);
    }
}
