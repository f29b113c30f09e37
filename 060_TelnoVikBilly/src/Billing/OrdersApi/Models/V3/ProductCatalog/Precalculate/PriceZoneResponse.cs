/*
 * Price zone result holding only an optional region code.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PriceZoneResponse
{
    public string? RegionCode { get; set; }
}
