/*
 * Tags TalkProduct enum members with the billing product they are billed under, fixed at
 * construction.
 */
using TelnoVik.Talk.Billing.Domain;

namespace TelnoVik.Talk.Billing.Common.Domain;

public class BillingProductAttribute : Attribute
{
    public BillingProduct BillingProduct { get; }

    public BillingProductAttribute(BillingProduct billingProduct)
    {
        BillingProduct = billingProduct;
    }
}
