/*
 * Optional payer for a precalculation: an abonent id and a region code.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PayerRequest
{
    public Guid? AbonentId { get; set; }
    public string? RegionCode { get; set; }
}
