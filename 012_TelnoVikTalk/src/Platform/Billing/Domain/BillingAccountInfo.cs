/*
 * Pairs a billing account's recipient id with its billing product; both properties stay settable
 * after construction.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;

namespace TelnoVik.Talk.Platform.Billing.Domain;

public class BillingAccountInfo
{
    public string RecipientId { get; set; }

    public BillingProduct BillingProduct { get; set; }

    public BillingAccountInfo(string recipientId, BillingProduct billingProduct)
    {
        RecipientId = recipientId;
        BillingProduct = billingProduct;
    }
}
