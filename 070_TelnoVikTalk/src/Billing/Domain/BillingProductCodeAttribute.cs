/*
 * Attaches a numeric billing product code to an enum member, fixed at construction.
 */
namespace TelnoVik.Talk.Billing.Domain;

public class BillingProductCodeAttribute : Attribute
{
    public int ProductCode { get; }

    public BillingProductCodeAttribute(int productCode)
    {
        ProductCode = productCode;
    }
}
