/*
 * Converts between BillingProduct values, their numeric billing codes and TalkProduct, all read
 * from enum attributes. The static constructor builds a code-to-product map once from every
 * BillingProduct value.
 */
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.Billing.Common.Domain;

namespace TelnoVik.Talk.Platform.Billing.Extensions;

public static class BillingProductExtensions
{
    private static readonly Dictionary<int, BillingProduct> CodeMap;

    static BillingProductExtensions()
    {
        CodeMap = new Dictionary<int, BillingProduct>();
        foreach (BillingProduct billingProduct in Enum.GetValues(typeof(BillingProduct)))
        {
            var code = GetBillingCode(billingProduct);
            // Dictionary.Add throws on a repeated code, so two products sharing a code make the
            // type fail to initialize on first use.
            CodeMap.Add(code, billingProduct);
        }
    }

    public static int GetBillingCode(this BillingProduct product)
    {
        return product.GetAttributeValue<BillingProductCodeAttribute, int>(x => x.ProductCode);
    }

    public static BillingProduct GetBillingProduct(this int billingCode)
    {
        // Unknown codes throw rather than fall back to a default product.
        if (CodeMap.TryGetValue(billingCode, out var product)) return product;
        throw new Exception($"Не найден продукт по коду '{billingCode}'");
    }

    public static BillingProduct GetBillingProduct(TalkProduct billingProduct)
    {
        return billingProduct.GetAttributeValue<BillingProductAttribute, BillingProduct>(x => x.BillingProduct);
    }
}
