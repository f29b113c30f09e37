/*
 * Computed amount together with the original amount it started from.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PrecalculatedPriceResponse
{
    public required decimal Amount { get; set; }
    public required OriginalAmount OriginalAmount { get; set; }
}
