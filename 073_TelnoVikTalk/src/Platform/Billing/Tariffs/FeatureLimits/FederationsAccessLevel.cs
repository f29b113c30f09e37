/*
 * Federation access levels; numbering starts at 1, so default 0 names neither.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public enum FederationsAccessLevel
{
    AcceptOnly = 1,
    Full = 2
}
