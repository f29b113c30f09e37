/*
 * Converts between BillingProduct values, their numeric billing codes and TalkProduct, using
 * attributes on the enum members. The static constructor builds the code-to-product lookup once,
 * and GetBillingProduct(int) uses it.
 */
using System;
using System.Collections.Generic;

using TelnoVik.Talk.Billing.Common.Domain;
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Billing.Extensions;

public static class BillingProductExtensions
{
    private static readonly Dictionary<int, BillingProduct> CodeMap;

    static BillingProductExtensions()
    {
        CodeMap = new Dictionary<int, BillingProduct>();
        foreach (var billingProduct in (BillingProduct[])Enum.GetValues(typeof(BillingProduct)))
        {
            var key = billingProduct.GetBillingCode();
            // Dictionary.Add throws on a duplicate key. If two products share a code, the type
            // initializer fails and every use of this class throws TypeInitializationException.
            CodeMap.Add(key, billingProduct);
        }
    }

    public static int GetBillingCode(this BillingProduct product)
    {
        return product.GetAttributeValue<BillingProductCodeAttribute, int>(x => x.ProductCode);
    }

    public static BillingProduct GetBillingProduct(this int billingCode)
    {
        if (CodeMap.TryGetValue(billingCode, out var billingProduct))
            return billingProduct;

        // A code that no BillingProduct attribute declares throws a plain Exception.
        throw new Exception($"Не найден продукт по коду '{billingCode}'");
    }

    /// <summary>
    /// Not an extension method; it reads the BillingProduct stored in the TalkProduct member's
    /// attribute.
    /// </summary>
    public static BillingProduct GetBillingProduct(TalkProduct billingProduct)
    {
        return billingProduct.GetAttributeValue<BillingProductAttribute, BillingProduct>(x => x.BillingProduct);
    }
}
