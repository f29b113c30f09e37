/*
 * Federations limit holding an availability flag and an access level. The default is disabled with
 * AcceptOnly, and merging keeps the higher-numbered access level.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class FederationsFeatureLimit : FeatureLimit, IFeatureLimit<FederationsFeatureLimit>
{
    public FederationsFeatureLimit()
    {
    }

    public FederationsFeatureLimit(bool available, FederationsAccessLevel accessLevel)
        : base(available)
    {
        AccessLevel = accessLevel;
    }

    public FederationsAccessLevel AccessLevel { get; set; }

    public static FederationsFeatureLimit CreateDefault()
    {
        return new FederationsFeatureLimit(false, FederationsAccessLevel.AcceptOnly);
    }
}
