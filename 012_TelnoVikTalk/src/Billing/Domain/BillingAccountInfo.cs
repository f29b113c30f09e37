/*
 * Pairs a billing recipient id with its product, and both properties can still be changed after
 * construction.
 */
namespace TelnoVik.Talk.Billing.Domain;

public class BillingAccountInfo
{
    public BillingAccountInfo(string recipientId, BillingProduct billingProduct)
    {
        RecipientId = recipientId;
        BillingProduct = billingProduct;
    }

    public string RecipientId { get; set; }
    public BillingProduct BillingProduct { get; set; }
}
