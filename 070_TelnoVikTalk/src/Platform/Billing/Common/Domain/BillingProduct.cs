/*
 * Billing products, each tagged with its numeric product code; Unknown is 0 and untagged.
 */
namespace TelnoVik.Talk.Platform.Billing.Common.Domain;

public enum BillingProduct
{
    Unknown = 0,

    [BillingProductCode(BillingProductCodes.Vcs)]
    VCS,

    [BillingProductCode(BillingProductCodes.Stream)]
    Stream,

    [BillingProductCode(BillingProductCodes.Messenger)]
    Messenger,
}
