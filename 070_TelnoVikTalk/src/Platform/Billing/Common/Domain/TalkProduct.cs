/*
 * Talk products, each tagged with the BillingProduct it maps to; several map to Stream, and
 * Messenger maps to VCS.
 */
namespace TelnoVik.Talk.Platform.Billing.Common.Domain;

public enum TalkProduct
{
    Unknown = 0,

    [BillingProduct(BillingProduct.VCS)]
    VCS,

    [BillingProduct(BillingProduct.Stream)]
    Broadcast,

    [BillingProduct(BillingProduct.Stream)]
    Webinar,

    [BillingProduct(BillingProduct.Stream)]
    Stream,

    [BillingProduct(BillingProduct.VCS)]
    Messenger,

    [BillingProduct(BillingProduct.Stream)]
    StreamTrial,
}
