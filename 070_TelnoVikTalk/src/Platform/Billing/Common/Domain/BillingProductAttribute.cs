/*
 * Attribute storing a BillingProduct, fixed at construction, for tagging other members with it.
 */
using System;

namespace TelnoVik.Talk.Platform.Billing.Common.Domain;

public class BillingProductAttribute(BillingProduct billingProduct) : Attribute
{
    public BillingProduct BillingProduct { get; } = billingProduct;
}
