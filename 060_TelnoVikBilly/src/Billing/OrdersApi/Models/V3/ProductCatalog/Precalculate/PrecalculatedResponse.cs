/*
 * Precalculation result: the payer, the selected price zone and one entry per position.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PrecalculatedResponse
{
    public required PayerResponse Payer { get; set; }
    public required PriceZoneResponse SelectedPriceZone { get; set; }
    public required PrecalculatedPositionResponse[] Positions { get; set; }
}
