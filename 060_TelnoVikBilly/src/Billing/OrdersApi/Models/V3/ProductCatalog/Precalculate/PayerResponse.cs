/*
 * Payer as returned by a precalculation; both fields are optional.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PayerResponse
{
    public Guid? AbonentId { get; set; }
    public string? RegionCode { get; set; }
}
