/*
 * Catalog amount paired with a flag telling whether the price is custom.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog;

[Serializable]
public class OriginalAmount
{
    public required bool IsPriceCustom { get; set; }
    public required decimal Amount { get; set; }
}
