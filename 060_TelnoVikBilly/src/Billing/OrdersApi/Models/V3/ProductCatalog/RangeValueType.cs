/*
 * Type of a range's values; Int is the only member besides the zero-valued Unknown.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog;

public enum RangeValueType
{
    Unknown = 0,
    Int = 1,
}
