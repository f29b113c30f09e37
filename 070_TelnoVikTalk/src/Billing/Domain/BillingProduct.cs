/*
 * Lists billing products; every member except Unknown carries its numeric product code.
 */
namespace TelnoVik.Talk.Billing.Domain;

public enum BillingProduct
{
    Unknown,

    [BillingProductCode(BillingProductCodes.Vcs)]
    VCS,

    [BillingProductCode(BillingProductCodes.Stream)]
    Stream
}
